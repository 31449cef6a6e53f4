// Stand-in for Unity's physics (Rigidbody, colliders, WheelCollider, Physics): no solver. Each fixed step moves
// bodies by their velocity, boxes from collider bounds are tested for overlap, and trigger/collision messages
// go to both sides; wheels read their rpm from the body's speed and touch the flat ground y = 0.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; }

		public Rigidbody() { useGravity = true; }

		internal void Integrate(float dt)
		{
			// Only velocity moves the body; useGravity is stored but no gravity is applied, unlike
			// Unity, where a body using gravity accelerates downward each fixed step.
			transform.position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		internal bool enabledSelf = true;
		public bool enabled { get { return enabledSelf; } set { enabledSelf = value; } }
		public bool isTrigger { get; set; }
		/// As in Unity, a collider's rigidbody is the attached one.
		public new Rigidbody rigidbody { get { return attachedRigidbody; } }

		/// The rigidbody on this object or its nearest ancestor.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		/// World-space box around the collider's local box.
		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter, e = LocalSize * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				return b;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; }
		public BoxCollider() { size = Vector3.one; }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; }
		public SphereCollider() { radius = 0.5f; }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }
	}

	public sealed class MeshCollider : Collider { }

	/// Nothing reads the contact details, so none are kept.
	public struct WheelHit { }

	public sealed class WheelCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; }
		[System.NonSerialized] float rpmValue;

		public WheelCollider() { radius = 0.5f; }

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2f; } }

		/// Revolutions a minute of a wheel rolling at the body's forward speed.
		public float rpm { get { return rpmValue; } }
		public bool isGrounded { get { return transform.TransformPoint(center).y - radius <= 0.05f; } }

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			return isGrounded;
		}

		internal void UpdateRpm()
		{
			Rigidbody body = attachedRigidbody;
			float speed = body != null ? Vector3.Dot(body.velocity, transform.forward) : 0f;
			rpmValue = radius > 0f ? speed / (2f * Mathf.PI * radius) * 60f : 0f;
		}
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		static HashSet<long> touching = new HashSet<long>();
		static Dictionary<long, KeyValuePair<Collider, Collider>> pairs = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Reset() { touching.Clear(); pairs.Clear(); }

		/// One fixed step: move the bodies, then send enter/exit messages for overlaps that began or ended.
		internal static void Simulate(float dt)
		{
			var colliders = new List<Collider>();
			foreach (GameObject go in Runtime.objects.ToArray())
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.comps)
				{
					if (c is Rigidbody && !c.destroyed) ((Rigidbody)c).Integrate(dt);
					Collider col = c as Collider;
					if (col == null || col.destroyed || !col.enabledSelf) continue;
					if (col is WheelCollider) ((WheelCollider)col).UpdateRpm();
					else colliders.Add(col);
				}
			}
			var now = new HashSet<long>();
			var boxes = new Bounds[colliders.Count];
			var bodies = new Rigidbody[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) { boxes[i] = colliders[i].bounds; bodies[i] = colliders[i].attachedRigidbody; }
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.go == b.go || (bodies[i] == null && bodies[j] == null) || bodies[i] == bodies[j]) continue;
					// Overlap is tested on world-aligned bounding boxes, so a sphere or a rotated
					// box touches anything inside its box's corners, and a MeshCollider is a unit
					// box; Unity tests the actual shapes.
					if (!boxes[i].Intersects(boxes[j])) continue;
					long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
					now.Add(key);
					pairs[key] = new KeyValuePair<Collider, Collider>(a, b);
					if (!touching.Contains(key)) Notify(a, b, true);
				}
			foreach (long key in touching)
				if (!now.Contains(key))
				{
					var p = pairs[key];
					if (p.Key != null && p.Value != null) Notify(p.Key, p.Value, false);
					pairs.Remove(key);
				}
			touching = now;
		}

		static void Notify(Collider a, Collider b, bool enter)
		{
			bool trigger = a.isTrigger || b.isTrigger;
			string msg = trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : (enter ? "OnCollisionEnter" : "OnCollisionExit");
			Deliver(a, b, msg, trigger);
			if (a != null && b != null) Deliver(b, a, msg, trigger);
		}

		static void Deliver(Collider self, Collider other, string msg, bool trigger)
		{
			object arg = trigger ? (object)other : new Collision { collider = other };
			Runtime.Send(self.go, msg, arg);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.go != self.go) Runtime.Send(body.go, msg, arg);
		}
	}
}
