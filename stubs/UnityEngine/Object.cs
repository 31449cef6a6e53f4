// Stand-in for Unity's UnityEngine.Object: identity, names, destroyed-equals-null, Instantiate (deep clone with
// reference remapping), Destroy (deferred) / DestroyImmediate, and finding scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		static int nextId;
		internal int id = ++nextId;
		internal bool destroyed;
		string objName = "";

		public HideFlags hideFlags { get; set; }

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.objName : objName; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.objName = value; else objName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool Alive(Object o) { return (object)o != null && !o.destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool ax = Alive(x), ay = Alive(y);
			if (!ax || !ay) return ax == ay;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return Alive(exists); }

		/// Plain copy of a non-scene object (materials, textures...); Material overrides to copy its property tables.
		internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++nextId;
			return o;
		}

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object o = original.CloneAsset();
				o.name = original.name + "(Clone)";
				return o;
			}
			Transform src = go != null ? go.transform : comp.transform;
			return Clone(original, src.position, src.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			if (!(original is GameObject) && !(original is Component))
				return Instantiate(original);
			return Clone(original, position, rotation);
		}

		static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject srcGo = original as GameObject ?? ((Component)original).go;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			Runtime.suppress++;
			GameObject root;
			try
			{
				root = CopyTree(srcGo, null, map, pairs);
				foreach (var p in pairs)
					CopyFields(p.Key, p.Value, map);
				root.name = srcGo.name + "(Clone)";
				root.tr.lp = position;
				root.tr.lr = rotation;
				root.tr.ls = srcGo.tr.ls;
			}
			finally { Runtime.suppress--; }
			Runtime.Refresh(root);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject d = new GameObject(s.name);
			d.activeSelf_ = s.activeSelf_;
			d.tag = s.tag;
			d.layer = s.layer;
			map[s] = d;
			map[s.tr] = d.tr;
			d.tr.lp = s.tr.lp;
			d.tr.lr = s.tr.lr;
			d.tr.ls = s.tr.ls;
			if (parent != null)
			{
				d.tr.par = parent;
				parent.children.Add(d.tr);
			}
			foreach (Component c in s.comps.ToArray())
			{
				if (c is Transform) continue;
				Component n = d.AddRaw(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in s.tr.children.ToArray())
				CopyTree(child.go, d.tr, map, pairs);
			return d;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			Behaviour sb = src as Behaviour;
			if (sb != null) ((Behaviour)dst).enabledSelf = sb.enabledSelf;
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				CopyDeclaredFields(t, src, dst, map, 0);
		}

		static void CopyDeclaredFields(Type t, object src, object dst, Dictionary<object, object> map, int depth)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Private fields are copied here as well as public ones. Unity's Instantiate
				// copies only serialized fields, so in a Unity clone a private field without
				// SerializeField starts from its initializer.
				if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}

		/// Object references inside the cloned hierarchy point at the clones; arrays, lists and serializable
		/// classes are copied; everything else is shared (strings) or copied by value (structs).
		static object CopyValue(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			Type t = v.GetType();
			// Past depth 7 the nested value is handed over as it is, so the original and the clone
			// share it.
			if (depth > 7) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			if (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly)
			{
				object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					CopyDeclaredFields(b, v, n, map, depth + 1);
				return n;
			}
			// Any other reference, a Dictionary for one, is shared by the original and the clone.
			// Unity does not serialize dictionaries, so its clone does not share them.
			return v;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!Alive(obj)) return;
			Runtime.pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Runtime.time + t));
		}
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) Runtime.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).go : null);
			if (go != null) go.dontDestroy = true;
		}

		/// Active scene objects of the type, as a real array of that type.
		public static Object[] FindObjectsOfType(Type type) { return Runtime.FindOfType(type, false); }
		public static Object[] FindSceneObjectsOfType(Type type) { return Runtime.FindOfType(type, false); }
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Runtime.FindOfType(type, false);
			return all.Length > 0 ? all[0] : null;
		}
	}
}
