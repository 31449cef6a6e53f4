// Stand-in for Unity's UnityEngine.GameObject: component list, active state driving OnEnable/OnDisable,
// tags and layers, finding active objects by name or tag, messages by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere = 0, Capsule = 1, Cylinder = 2, Cube = 3, Plane = 4, Quad = 5 }
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool activeSelf_ = true;
		internal bool dontDestroy;
		internal bool prefab;

		/// <summary>
		/// Any string may be set as a tag in this stub, while Unity throws when a tag is not
		/// defined in its tag list.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			tr = (Transform)AddRaw(typeof(Transform));
			Runtime.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public bool activeSelf { get { return activeSelf_; } }
		public bool activeInHierarchy { get { return activeSelf_ && (tr.par == null || tr.par.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelf_ == value) return;
			activeSelf_ = value;
			Runtime.Refresh(this);
		}

		/// Adds a component without running its lifecycle (used by construction and cloning).
		internal Component AddRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			if (type.Assembly != typeof(GameObject).Assembly) Runtime.FillSerialized(c, 0);
			comps.Add(c);
			if (c is MonoBehaviour && !prefab) Runtime.behaviours.Add((MonoBehaviour)c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			Component c = AddRaw(componentType);
			if (c is MonoBehaviour) Runtime.UpdateState((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() where T : Component { return (T[])GetComponents(typeof(T)); }
		public Component[] GetComponents(Type type)
		{
			var list = new List<Component>();
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return ToArray(list, type);
		}

		internal static Component[] ToArray(List<Component> list, Type type)
		{
			Component[] a = (Component[])Array.CreateInstance(type, list.Count);
			list.CopyTo(a);
			return a;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			var list = new List<Component>();
			Collect(type, false, list);
			return list.Count > 0 ? list[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])GetComponentsInChildren(typeof(T), includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var list = new List<Component>();
			Collect(type, includeInactive, list);
			return ToArray(list, type);
		}

		void Collect(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in comps)
				if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			foreach (Transform child in tr.children)
				child.go.Collect(type, includeInactive, list);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Runtime.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// First active object with that name (or "a/b" path from a root).
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in Runtime.objects.ToArray())
					if (go.tr.par == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.tr.Find(parts[1]);
						if (t != null && t.go.activeInHierarchy) return t.go;
					}
				return null;
			}
			foreach (GameObject go in Runtime.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		/// <summary>
		/// A tag that is not defined simply finds nothing in this stub. That gives null here and an
		/// empty array from FindGameObjectsWithTag, whereas Unity throws for such a tag in both.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var list = new List<GameObject>();
			foreach (GameObject go in Runtime.objects)
				if (go.tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		/// A primitive: mesh filter, mesh renderer with a default material, and a collider of its shape.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Default-Diffuse");
			// Every shape but Sphere gets a BoxCollider in this stub. Unity gives a Capsule and a
			// Cylinder a CapsuleCollider, and a Plane and a Quad a MeshCollider.
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
