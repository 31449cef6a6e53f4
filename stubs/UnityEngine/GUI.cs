// Stand-in for Unity's immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, GUIText): nothing is drawn;
// texts are recorded for the host, and a Button reports the click the host asked for.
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
	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	[Serializable]
	public sealed class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal = new GUIStyleState();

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
		public GUIStyle label = new GUIStyle();
		public GUIStyle button = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle box = new GUIStyle { alignment = TextAnchor.UpperCenter };
	}

	public class GUI
	{
		internal static List<string> texts = new List<string>();
		internal static string pendingClick, click;
		static GUISkin defaultSkin = new GUISkin();

		public static Color color { get; set; }
		public static GUISkin skin { get; set; }
		public static bool enabled { get; set; }
		public static int depth { get; set; }

		internal static void Reset()
		{
			texts.Clear();
			pendingClick = click = null;
			defaultSkin = new GUISkin();
			skin = defaultSkin;
			color = Color.white;
			enabled = true;
			depth = 0;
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
			if (click == null || click != text || !enabled) return false;
			click = null;
			return true;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
	}

	public class GUIElement : Behaviour { }

	public sealed class GUIText : GUIElement
	{
		public string text { get; set; }
	}
}
