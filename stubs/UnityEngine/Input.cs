// Stand-in for Unity's Input: keys, touches, mouse (from the first touch, as on a phone) and acceleration,
// all set by the host through Engine for the coming frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Home = 278, End = 279,
		F1 = 282, F2 = 283, F3 = 284, LeftShift = 304, LeftControl = 306, Menu = 319,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	/// <summary>
	/// Only position and phase are public in this stub. Unity's Touch also exposes fingerId,
	/// deltaPosition and more, which here stay in internal fields.
	/// </summary>
	public struct Touch
	{
		internal int id;
		internal Vector2 pos, delta;
		internal TouchPhase ph;

		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	public sealed class Input
	{
		internal static List<KeyCode> pendingKeys = new List<KeyCode>();
		static List<KeyCode> down = new List<KeyCode>();
		static List<Touch> current = new List<Touch>();
		static Dictionary<int, Vector2> held = new Dictionary<int, Vector2>();
		static HashSet<int> released = new HashSet<int>();
		static Vector3 lastMouse;

		internal static void Reset()
		{
			pendingKeys.Clear(); down.Clear(); current.Clear(); held.Clear(); released.Clear();
			lastMouse = Vector3.zero;
			Engine.acceleration = Vector3.zero;
		}

		internal static void SetTouch(int id, Vector2 pos) { held[id] = pos; released.Remove(id); }
		internal static void ReleaseTouch(int id) { released.Add(id); }

		/// Turns what the host set into this frame's keys and touch phases.
		internal static void BeginFrame()
		{
			down = new List<KeyCode>(pendingKeys);
			pendingKeys.Clear();
			var next = new List<Touch>();
			foreach (var kv in held)
			{
				Touch t = new Touch { id = kv.Key, pos = kv.Value };
				int old = current.FindIndex(c => c.id == kv.Key);
				if (old < 0) t.ph = TouchPhase.Began;
				else
				{
					t.delta = kv.Value - current[old].pos;
					t.ph = t.delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
				}
				if (released.Contains(kv.Key)) t.ph = TouchPhase.Ended;
				next.Add(t);
			}
			current = next;
			if (current.Count > 0) lastMouse = current[0].pos;
		}

		internal static void EndFrame()
		{
			foreach (int id in released) held.Remove(id);
			released.Clear();
		}

		public static Touch[] touches { get { return current.ToArray(); } }
		public static Vector3 acceleration { get { return Engine.acceleration; } }

		public static Vector3 mousePosition { get { return lastMouse; } }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}
}
