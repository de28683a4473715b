// Stand-in for Unity's physics (UnityEngine): a plain replacement, not the engine. Every collider is
// a world-space box from its transform's position and scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		internal override bool isOn { get { return on; } }
		public bool isTrigger;
		public Vector3 center;
		internal virtual Vector3 halfSize { get { return Vector3.zero; } }

		/// <summary>
		/// The rotation moves the center but never turns the box, which stays axis-aligned; Unity's
		/// box colliders turn with their transform.
		/// </summary>
		internal void Box(out Vector3 min, out Vector3 max) {
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			Vector3 e = Vector3.Scale(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)), halfSize);
			min = c - e; max = c + e;
		}
		internal Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parentT) {
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) { return rb; }
				}
				return null;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 p) {
			Box(out Vector3 min, out Vector3 max);
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float t = Physics.Cast(this, ray.origin, ray.direction);
			if (t < 0 || t > maxDistance) { return false; }
			hitInfo = new RaycastHit { collider = this, distance = t, point = ray.origin + ray.direction * t };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 halfSize { get { return size / 2; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 halfSize { get { return new Vector3(radius, radius, radius); } }
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2f;
		internal override Vector3 halfSize { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
	}

	public class CharacterController : CapsuleCollider
	{
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }

		/// <summary>Moves freely across; a solid collider below stops it on its top, one above on its bottom.</summary>
		public CollisionFlags Move(Vector3 motion) {
			CollisionFlags flags = CollisionFlags.None;
			transform.position += new Vector3(motion.x, 0, motion.z);
			float dy = Physics.Vertical(this, motion.y);
			// Only vertical blocking sets a flag, so Sides never appears here, though Unity sets
			// it when the capsule is stopped sideways.
			if (dy != motion.y) { flags = motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above; }
			transform.position += new Vector3(0, dy, 0);
			collisionFlags = flags;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public bool useGravity = true;
		public Vector3 velocity;
		// Force mode: the change of velocity of one physics step.
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime / mass; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit { distance = float.MaxValue };
			direction = direction.normalized;
			foreach (Collider c in Engine.All<Collider>()) {
				if ((layerMask & (1 << c.gameObject.layer)) == 0) { continue; }
				float t = Cast(c, origin, direction);
				if (t >= 0 && t <= maxDistance && t < hitInfo.distance) {
					hitInfo = new RaycastHit { collider = c, distance = t, point = origin + direction * t };
				}
			}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = DefaultRaycastLayers) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
			return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);
		}

		/// <summary>Distance along the ray to the collider's box; -1 for a miss or a box holding the start.</summary>
		internal static float Cast(Collider c, Vector3 o, Vector3 d) {
			c.Box(out Vector3 min, out Vector3 max);
			float near = float.MinValue, far = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				inside &= os[i] >= mins[i] && os[i] <= maxs[i];
				if (Math.Abs(ds[i]) < 1e-9f) {
					if (os[i] < mins[i] || os[i] > maxs[i]) { return -1; }
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return inside || near > far || near < 0 ? -1 : near;
		}

		static bool OverlapXZ(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) {
			return amin.x < bmax.x && amax.x > bmin.x && amin.z < bmax.z && amax.z > bmin.z;
		}

		/// <summary>How far a body may move up or down (dy) before a solid collider stops it.</summary>
		internal static float Vertical(Collider self, float dy, float bottom = float.NaN) {
			self.Box(out Vector3 min, out Vector3 max);
			if (!float.IsNaN(bottom)) { max.y += bottom - min.y; min.y = bottom; }
			Rigidbody own = self.attachedRigidbody;
			foreach (Collider c in Engine.All<Collider>()) {
				if (c == self || c.isTrigger || (own != null && c.attachedRigidbody == own)) { continue; }
				c.Box(out Vector3 cmin, out Vector3 cmax);
				if (!OverlapXZ(min, max, cmin, cmax)) { continue; }
				if (dy < 0 && cmax.y <= min.y + 0.01f && cmax.y > min.y + dy) { dy = cmax.y - min.y; }
				if (dy > 0 && cmin.y >= max.y - 0.01f && cmin.y < max.y + dy) { dy = cmin.y - max.y; }
			}
			return dy;
		}

		internal static void Step(float dt) {
			foreach (Rigidbody rb in Engine.All<Rigidbody>()) { Fall(rb, dt); }
			// Newer colliders are told first: a patch laid on the ground comes before the ground.
			List<Collider> all = Engine.All<Collider>();
			all.Reverse();
			List<(Collider, Collider)> now = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				all[i].Box(out Vector3 amin, out Vector3 amax);
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					// Any pair that includes a trigger is reported, with no Rigidbody needed on
					// either; Unity sends trigger messages only when one of the two has a
					// Rigidbody.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) { continue; }
					b.Box(out Vector3 bmin, out Vector3 bmax);
					if (OverlapXZ(amin, amax, bmin, bmax) && amin.y < bmax.y && amax.y > bmin.y) { now.Add((a, b)); }
				}
			}
			foreach ((Collider a, Collider b) in now) {
				string message = touching.Contains((a, b)) || touching.Contains((b, a)) ? "OnTriggerStay" : "OnTriggerEnter";
				Tell(a, message, b);
				Tell(b, message, a);
			}
			HashSet<(Collider, Collider)> stillTouching = new HashSet<(Collider, Collider)>(now);
			foreach ((Collider a, Collider b) in touching) {
				if (!stillTouching.Contains((a, b)) && !stillTouching.Contains((b, a)) && Live(a) && Live(b)) { Tell(a, "OnTriggerExit", b); Tell(b, "OnTriggerExit", a); }
			}
			touching = stillTouching;
		}
		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }

		// To the collider's object, and to the object of the nearest Rigidbody above it.
		static void Tell(Collider c, string message, Collider other) {
			if (!Live(c)) { return; }
			c.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = c.attachedRigidbody;
			if (rb != null && rb.gameObject != c.gameObject) { rb.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver); }
		}

		// Gravity and velocity; comes to rest on the top of the solid collider beneath.
		static void Fall(Rigidbody rb, float dt) {
			if (rb.useGravity) { rb.velocity += gravity * dt; }
			Transform t = rb.transform;
			Collider body = Array.Find(rb.GetComponents<Collider>(), c => !c.isTrigger && c.enabled);
			float bottom = t.position.y;
			if (body != null) { body.Box(out Vector3 min, out Vector3 max); bottom = min.y; }
			Collider probe = body ?? rb.GetComponentInChildren<Collider>();
			float dy = rb.velocity.y * dt;
			float allowed = probe != null ? Physics.Vertical(probe, dy, bottom) : dy;
			t.position += new Vector3(rb.velocity.x * dt, allowed, rb.velocity.z * dt);
			if (allowed != dy && dy < 0) {
				Vector3 flat = Vector3.MoveTowards(new Vector3(rb.velocity.x, 0, rb.velocity.z), Vector3.zero, 0.6f * -gravity.y * dt);
				rb.velocity = flat;
			}
		}
	}
}
