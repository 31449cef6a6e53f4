// Stand-in for Unity's UnityEngine.Transform: plain TRS hierarchy math (left-handed, degrees), no renderer.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		internal Transform par;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return par != null ? par.TransformPoint(lp) : lp; }
			set { lp = par != null ? par.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return par != null ? par.rotation * lr : lr; }
			set { lr = par != null ? Quaternion.Inverse(par.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return par != null ? Vector3.Scale(par.lossyScale, ls) : ls; } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Transform parent { get { return par; } set { SetParent(value, true); } }
		public int childCount { get { return children.Count; } }

		/// Re-parents; with worldPositionStays the world pose (position, rotation, scale) is kept.
		public void SetParent(Transform p, bool worldPositionStays)
		{
			// Only the transform itself is refused as a parent. Unity also refuses one of the
			// transform's own descendants, which here would be accepted and form a loop.
			if (p == this || p == par) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (par != null) par.children.Remove(this);
			par = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				ls = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Runtime.Refresh(go);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = lp + lr * Vector3.Scale(ls, p);
			return par != null ? par.TransformPoint(q) : q;
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = par != null ? par.InverseTransformPoint(p) : p;
			q = Quaternion.Inverse(lr) * (q - lp);
			return new Vector3(Div(q.x, ls.x), Div(q.y, ls.y), Div(q.z, ls.z));
		}
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1E-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		/// <summary>
		/// A bad index throws ArgumentOutOfRangeException from the list, not Unity's
		/// UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }

		/// Direct child by name, inactive ones too; "a/b" walks down.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
