// Stand-in for Unity's player loop (not a Unity API): the object registry, lifecycle messages by name,
// coroutines, deferred destroy, scenes, simulated time; plus Engine, the host's handle on the loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// The host's handle on the engine stand-in: scenes, frames, input and what OnGUI drew.
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		/// Destroys every object and resets time, input, GUI and loading state; scenes and PlayerPrefs stay.
		public static void Reset() { Runtime.Reset(); }

		/// Registers a scene builder; the index is the order of registration.
		public static void RegisterScene(string name, Action build)
		{
			int i = Runtime.sceneNames.IndexOf(name);
			if (i >= 0) Runtime.sceneBuilders[i] = build;
			else { Runtime.sceneNames.Add(name); Runtime.sceneBuilders.Add(build); }
		}
		public static void ClearScenes() { Runtime.sceneNames.Clear(); Runtime.sceneBuilders.Clear(); }

		/// Loads at once, as Application.LoadLevel does at the end of a frame.
		public static void LoadScene(string name) { Runtime.Load(Runtime.SceneIndex(name), false); }

		public static void Step() { Runtime.Step(); }
		public static void Run(float seconds)
		{
			double end = Runtime.realtime + seconds - FrameTime * 0.5;
			while (Runtime.realtime < end) Runtime.Step();
		}

		public static void PressKey(KeyCode key) { Input.pendingKeys.Add(key); }
		public static void Touch(int fingerId, Vector2 pos) { Input.SetTouch(fingerId, pos); }
		public static void Untouch(int fingerId) { Input.ReleaseTouch(fingerId); }
		public static Vector3 acceleration;
		public static void ClickGUI(string text) { GUI.pendingClick = text; }
		public static void SetGUISlider(string label, float value) { GUI.sliderLabel = label; GUI.sliderValue = value; }
		public static List<string> guiTexts { get { return GUI.texts; } }

		/// Sends a message to every MonoBehaviour on an active object (e.g. "OnApplicationPause", true).
		public static void SendToAll(string method, object arg) { Runtime.SendToAll(method, arg); }

		public static IEnumerable<GameObject> AllObjects { get { return Runtime.objects.ToArray(); } }

		/// Stand-in only: objects made until the matching EndBuild get Awake/OnEnable only then, as in a scene load.
		public static void BeginBuild() { Runtime.BeginBuild(); }
		public static void EndBuild() { Runtime.EndBuild(); }

		/// Stand-in only: turns a built hierarchy into a prefab asset, out of the scene: never awoken, updated,
		/// found or unloaded; Instantiate clones it into the scene.
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			{
				t.go.prefab = true;
				Runtime.objects.Remove(t.go);
				foreach (Component c in t.go.comps)
					if (c is MonoBehaviour) Runtime.behaviours.Remove((MonoBehaviour)c);
			}
			return go;
		}
	}

	internal static class Runtime
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
		internal static List<KeyValuePair<int, bool>> pendingLoads = new List<KeyValuePair<int, bool>>();
		internal static List<string> sceneNames = new List<string>();
		internal static List<Action> sceneBuilders = new List<Action>();
		internal static int suppress;

		internal static double time, realtime, fixedTime, fixedAccum;
		internal static float deltaTime, timeScale = 1f, fixedDeltaTime = 0.02f;
		internal static bool inFixed;
		internal static int frameCount;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.par == null) DestroyNow(go);
			objects.Clear();
			behaviours.Clear();
			pendingDestroy.Clear();
			pendingLoads.Clear();
			suppress = 0;
			builds.Clear();
			time = realtime = fixedTime = fixedAccum = 0;
			deltaTime = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			inFixed = false;
			frameCount = 0;
			loadedLevel = -1;
			loadedLevelName = "";
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			// Random restarts from a fixed seed, so each Reset replays the same sequence; Unity
			// seeds its Random once at startup and does not reseed it like this.
			Random.rng = new System.Random(12345);
		}

		// ---- messages ----

		static Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			var key = (type, name);
			MethodInfo[] found;
			if (methodCache.TryGetValue(key, out found)) return found;
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			found = list.ToArray();
			methodCache[key] = found;
			return found;
		}

		internal static bool Has(MonoBehaviour mb, string name) { return Methods(mb.GetType(), name).Length > 0; }

		static readonly object NoArg = new object();

		/// Calls the method by name (private too) with or without the argument; a returned IEnumerator
		/// is started as a coroutine unless the caller wants it back.
		internal static object Invoke(MonoBehaviour mb, string name, object arg, bool returnRoutine = false)
		{
			MethodInfo[] ms = Methods(mb.GetType(), name);
			if (ms.Length == 0) return null;
			MethodInfo pick = null;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (arg != NoArg && ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) { pick = m; break; }
				if (ps.Length == 0 && pick == null) pick = m;
			}
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + mb.GetType().Name);
				return null;
			}
			object result = null;
			try
			{
				result = pick.Invoke(mb, pick.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				Debug.LogError(Describe(inner, mb.GetType().Name + "." + name));
			}
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !returnRoutine) { mb.StartCoroutine(routine); return null; }
			return result;
		}

		/// One line: the exception, where it was thrown, and which message or coroutine ran it.
		static string Describe(Exception e, string during)
		{
			// Only the first stack frame is kept, so each error is one line; Unity's log carries
			// the whole stack trace.
			string at = (e.StackTrace ?? "").Split('\n')[0].Trim();
			return e.GetType().Name + ": " + e.Message + " " + at + " (in " + during + ")";
		}

		internal static void Call(MonoBehaviour mb, string name) { Invoke(mb, name, NoArg); }

		/// SendMessage: every MonoBehaviour on an active object that has the method; true when one had it.
		internal static bool Send(GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go.comps.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed || !Has(mb, name)) continue;
				any = true;
				Invoke(mb, name, arg);
			}
			return any;
		}

		internal static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy && Has(mb, name)) Invoke(mb, name, arg);
		}

		// ---- lifecycle ----

		/// Brings a behaviour's state in line with its object's activity: Awake on first activation,
		/// OnEnable/OnDisable on changes; coroutines stop when the object goes inactive.
		internal static void UpdateState(MonoBehaviour mb)
		{
			if (suppress > 0 || mb.destroyed || mb.go.prefab) return;
			if (!mb.go.activeInHierarchy)
			{
				if (mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				if (!mb.go.activeInHierarchy) mb.StopAllCoroutines();
				return;
			}
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed) return;
			}
			bool want = mb.enabledSelf && mb.go.activeInHierarchy;
			if (want && !mb.live) { mb.live = true; Call(mb, "OnEnable"); }
			else if (!want && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
		}

		internal static void Refresh(GameObject go)
		{
			if (suppress > 0 || go.destroyed || go.prefab) return;
			foreach (Component c in go.comps.ToArray())
				if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			foreach (Transform child in go.tr.children.ToArray())
				Refresh(child.go);
		}

		/// As Unity's serializer leaves them: a script's serialized (public) fields of string,
		/// array, list or serializable class types are never null.
		internal static void FillSerialized(object target, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					// Only public fields are filled; Unity's serializer also covers non-public
					// fields marked with SerializeField, which stay null here.
					if (!f.IsPublic) continue;
					if (f.GetValue(target) != null) continue;
					Type ft = f.FieldType;
					object v = null;
					if (ft == typeof(string)) v = "";
					else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
					else if (depth < 5 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && (ft.Attributes & TypeAttributes.Serializable) != 0
						&& ft.Assembly != typeof(object).Assembly && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						v = Activator.CreateInstance(ft);
						FillSerialized(v, depth + 1);
					}
					if (v != null) f.SetValue(target, v);
				}
		}

		// ---- destroy ----

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				var all = new List<GameObject>();
				Collect(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.comps.ToArray())
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if (mb != null && mb.live && !mb.destroyed) { mb.live = false; Call(mb, "OnDisable"); }
					}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.comps.ToArray()) DestroyComponent(c);
					g.destroyed = true;
					objects.Remove(g);
				}
				if (go.tr.par != null) go.tr.par.children.Remove(go.tr);
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				// Destroying a Transform destroys its whole object here; Unity refuses to destroy
				// a Transform and logs an error instead.
				if (comp is Transform) { DestroyNow(comp.go); return; }
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null && mb.live) { mb.live = false; Call(mb, "OnDisable"); }
				DestroyComponent(comp);
				comp.go.comps.Remove(comp);
				return;
			}
			obj.destroyed = true;
		}

		static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform c in go.tr.children) Collect(c.go, all);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				mb.StopAllCoroutines();
				if (mb.awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- finding ----

		internal static Object[] FindOfType(Type type, bool includeInactive)
		{
			var list = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) list.Add(go);
				foreach (Component c in go.comps)
					if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			Object[] a = (Object[])Array.CreateInstance(type, list.Count);
			list.CopyTo(a);
			return a;
		}

		// ---- coroutines ----

		internal static string MethodOf(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int a = n.IndexOf('<'), b = n.IndexOf('>');
			return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
		}

		/// Runs the coroutine to its next yield; false when it has finished.
		internal static bool Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e)
			{
				Debug.LogError(Describe(e, "coroutine " + c.method));
				more = false;
			}
			if (!more || c.stopped) { c.done = true; return false; }
			object y = c.routine.Current;
			c.yieldFrame = frameCount;
			c.wait = y;
			if (y is WaitForSeconds) c.until = time + ((WaitForSeconds)y).seconds;
			else if (y is IEnumerator) c.wait = c.owner.StartCoroutine((IEnumerator)y);
			return true;
		}

		static bool Ready(Coroutine c)
		{
			if (frameCount <= c.yieldFrame) return false;
			object w = c.wait;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is WaitForSeconds) return time >= c.until - 1e-6;
			// A download completes within the frame after the yield, so runs repeat.
			if (w is WWW) { ((WWW)w).WaitDone(); return true; }
			return true;
		}

		static void RunCoroutines()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.coroutines.Count == 0 || mb.destroyed || !mb.go.activeInHierarchy) continue;
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (!c.stopped && !c.done && Ready(c) && !Advance(c)) Finished(c);
			}
		}

		/// A finished coroutine resumes the coroutines waiting on it at once.
		static void Finished(Coroutine c)
		{
			c.owner.coroutines.Remove(c);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				foreach (Coroutine w in mb.coroutines.ToArray())
					if (w.wait == c && !w.stopped && !w.done && !Advance(w)) Finished(w);
		}

		// ---- frame ----

		static void Each(string method, bool needStarted)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed && (mb.started || !needStarted) && Has(mb, method)) Call(mb, method);
		}

		static void StartPending()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed && !mb.started)
				{
					mb.started = true;
					Call(mb, "Start");
				}
		}

		internal static void Step()
		{
			frameCount++;
			realtime += Engine.FrameTime;
			deltaTime = Engine.FrameTime * timeScale;
			time += deltaTime;
			Input.BeginFrame();

			StartPending();
			fixedAccum += deltaTime;
			// Unlike Unity, deltaTime is never capped by a maximum, so the number of fixed steps
			// grows with timeScale: at timeScale 2, deltaTime is 0.04 and this loop runs
			// FixedUpdate twice a frame with the default 0.02 step; a fixedDeltaTime of 0 skips
			// the loop.
			while (fixedAccum >= fixedDeltaTime - 1e-6 && fixedDeltaTime > 0f)
			{
				fixedAccum -= fixedDeltaTime;
				fixedTime += fixedDeltaTime;
				inFixed = true;
				Each("FixedUpdate", true);
				Physics.Simulate(fixedDeltaTime);
				inFixed = false;
			}
			StartPending();
			Each("Update", true);
			RunCoroutines();
			Each("LateUpdate", true);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed && Has(mb, "OnPostRender"))
				{
					Camera cam = mb.go.GetComponent<Camera>();
					if (cam != null && cam.enabled) Call(mb, "OnPostRender");
				}
			GUI.BeginPass();
			// OnGUI runs once a frame in one pass; Unity calls OnGUI once for each GUI event, such
			// as a layout pass and a repaint pass, so a script that counts its OnGUI calls sees
			// fewer here.
			Each("OnGUI", false);
			GUI.EndPass();
			EndOfFrame();
			Input.EndFrame();
		}

		internal static void EndOfFrame()
		{
			while (true)
			{
				int i = pendingDestroy.FindIndex(p => p.Value <= time + 1e-6);
				if (i < 0) break;
				Object o = pendingDestroy[i].Key;
				pendingDestroy.RemoveAt(i);
				DestroyNow(o);
			}
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				Load(load.Key, load.Value);
			}
		}

		// ---- scenes ----

		internal static int SceneIndex(string name)
		{
			int i = sceneNames.IndexOf(name);
			if (i < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return i;
		}

		/// Builds a scene: a full load first destroys every object not kept with DontDestroyOnLoad.
		internal static void Load(int index, bool additive)
		{
			if (index < 0 || index >= sceneBuilders.Count) return;
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.tr.par == null && !go.dontDestroy) DestroyNow(go);
			}
			BeginBuild();
			bool built = false;
			try { sceneBuilders[index](); built = true; }
			finally { suppress--; if (!built) builds.Pop(); }
			if (!additive)
			{
				loadedLevel = index;
				loadedLevelName = sceneNames[index];
			}
			if (!AwakeBuilt()) return;
			if (!additive) SendToAll("OnLevelWasLoaded", index);
		}

		static Stack<HashSet<GameObject>> builds = new Stack<HashSet<GameObject>>();

		internal static void BeginBuild()
		{
			builds.Push(new HashSet<GameObject>(objects));
			suppress++;
		}

		internal static void EndBuild()
		{
			suppress--;
			AwakeBuilt();
		}

		/// Awake/OnEnable for the objects made since the matching BeginBuild, once no build is open.
		static bool AwakeBuilt()
		{
			HashSet<GameObject> before = builds.Pop();
			if (suppress > 0) return false;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !before.Contains(go))
					foreach (Component c in go.comps.ToArray())
						if (c is MonoBehaviour) UpdateState((MonoBehaviour)c);
			return true;
		}
	}
}
