// Stand-in for Unity's small pieces: Resources (files under Resources beside the build), TextAsset,
// AnimationCurve/Keyframe, attributes, Handheld and AndroidJNI (harmless no-ops off the device).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
		public override string ToString() { return text; }
	}

	public sealed class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// "<path>.txt" gives a TextAsset; a texture is asked for and an image of that name exists, a blank
		/// Texture2D; otherwise null.
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(Root, path);
			string name = Path.GetFileName(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".txt"))
				return new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
			if (systemTypeInstance.IsAssignableFrom(typeof(Texture2D)) && (File.Exists(file + ".png") || File.Exists(file + ".jpg")))
				return new Texture2D(1, 1) { name = name };
			return null;
		}

		/// Every live scene object of the type, inactive ones too, as a real array of that type.
		public static Object[] FindObjectsOfTypeAll(Type type) { return Runtime.FindOfType(type, true); }
		public static void UnloadAsset(Object assetToUnload) { }
	}

	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	/// Hermite curve through its keys, clamped at the ends.
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0f;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 0; i < keys.Length - 1; i++)
			{
				Keyframe a = keys[i], b = keys[i + 1];
				if (t > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0f) return b.value;
				float s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
				return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
					+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * b.inTangent * dt;
			}
			return keys[keys.Length - 1].value;
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public sealed class Handheld
	{
		/// No movie player here: returns at once, as a skipped movie would.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) { return true; }
	}

	public struct jvalue
	{
	}

	/// No Java here: lookups give a null handle and calls do nothing.
	public sealed class AndroidJNI
	{
		public static IntPtr FindClass(string name) { return IntPtr.Zero; }
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args) { }
	}
}
