// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, GUIText): nothing is drawn;
// texts are recorded for the host, and a Button or HorizontalSlider reports the click or value the host asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }

		public GUIStyle() { }

		/// Plain text metrics: half the font size a character, 1.2 lines high (font size 0 means 14).
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 14;
			int len = content.text != null ? content.text.Length : 0;
			return new Vector2(len * size * 0.5f, size * 1.2f);
		}
	}

	public sealed class GUISkin
	{
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
	}

	public class GUI
	{
		internal static List<string> texts = new List<string>();
		internal static string pendingClick, click, sliderLabel;
		internal static float sliderValue;
		static GUISkin defaultSkin = new GUISkin();

		public static Color color { get; set; }
		public static GUISkin skin { get; set; }

		internal static void Reset()
		{
			texts.Clear();
			pendingClick = click = sliderLabel = null;
			defaultSkin = new GUISkin();
			skin = defaultSkin;
			color = Color.white;
		}

		static GUI() { Reset(); }

		internal static void BeginPass()
		{
			texts.Clear();
			click = pendingClick;
			pendingClick = null;
			color = Color.white;
		}
		internal static void EndPass() { click = null; }

		static void Record(string text) { if (!string.IsNullOrEmpty(text)) texts.Add(text); }

		public static void Label(Rect position, string text) { Record(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record(text); }
		public static void DrawTexture(Rect position, Texture image) { }

		public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record(text);
			if (click == null || click != text) return false;
			click = null;
			return true;
		}

		/// A slider the host moved (Engine.SetGUISlider) is known by the label drawn just before it; its value is recorded.
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			if (sliderLabel != null && texts.Count > 0 && texts[texts.Count - 1].Trim().TrimEnd(':') == sliderLabel)
			{
				value = Mathf.Clamp(sliderValue, leftValue, rightValue);
				sliderLabel = null;
			}
			Record("[slider " + value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + "]");
			return value;
		}
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
	}
}
