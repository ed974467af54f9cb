// Stand-in for Unity's Physics (UnityEngine): queries answered from the colliders' world axis-aligned bounds (as
// Unity 4, they meet triggers too), IgnoreCollision, and each fixed step the trigger and collision messages.
// No forces are integrated and no bodies are moved.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Physics
	{
		const int DefaultRaycastLayers = ~(1 << 2), AllLayers = ~0;
		static readonly Vector3 s_defaultGravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(int, int)> s_ignored = new HashSet<(int, int)>();
		static Dictionary<(int, int), (Collider a, Collider b)> s_triggers = new Dictionary<(int, int), (Collider, Collider)>();
		static Dictionary<(int, int), (Collider a, Collider b)> s_collisions = new Dictionary<(int, int), (Collider, Collider)>();

		public static Vector3 gravity { get; set; } = s_defaultGravity;

		static Physics() { Host.s_resetHooks.Add(() => { s_ignored.Clear(); s_triggers.Clear(); s_collisions.Clear(); gravity = s_defaultGravity; }); }

		// ---- queries ----
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Sweep(origin, direction, Vector3.zero, distance, layerMask, out hit);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(origin, direction, Vector3.zero, distance, layerMask, out hitInfo);
		}
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) { return Raycast(ray.origin, ray.direction, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(ray.origin, ray.direction, Vector3.zero, distance, layerMask, out hitInfo);
		}

		// A swept sphere or capsule is a ray against bounds grown by its own half extents; colliders it starts in are not met.
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(origin, direction, Vector3.one * radius, distance, layerMask, out hitInfo);
		}
		public static bool SphereCast(Ray ray, float radius, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return Sweep(ray.origin, ray.direction, Vector3.one * radius, distance, layerMask, out hit);
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Sweep(ray.origin, ray.direction, Vector3.one * radius, distance, layerMask, out hitInfo);
		}
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return CapsuleCast(point1, point2, radius, direction, out hit, distance, layerMask);
		}
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector3 half = point2 - point1;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)) * 0.5f + Vector3.one * radius;
			return Sweep((point1 + point2) * 0.5f, direction, half, distance, layerMask, out hitInfo);
		}

		// As Unity 4's, it checks against the colliders' bounding volumes.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			var found = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if (InMask(c, layerMask) && SqrDistance(c.WorldBounds(), position) <= radius * radius) found.Add(c);
			return found.ToArray();
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers)
		{
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layermask)) continue;
				Bounds b = c.WorldBounds();
				// the distance from a point of the segment to the box is convex along the segment
				float lo = 0f, hi = 1f;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
					if (SqrDistance(b, Vector3.Lerp(start, end, m1)) <= SqrDistance(b, Vector3.Lerp(start, end, m2))) hi = m2; else lo = m1;
				}
				if (SqrDistance(b, Vector3.Lerp(start, end, (lo + hi) * 0.5f)) <= radius * radius) return true;
			}
			return false;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if (collider1 == null || collider2 == null) { Debug.LogError("Collider does not exist"); return; }
			// The pair stays ignored by its instance IDs whatever state the colliders are in. In
			// Unity, IgnoreCollision works only on colliders of active objects, and the ignore
			// state is lost when a collider is deactivated.
			if (ignore) s_ignored.Add(Key(collider1, collider2)); else s_ignored.Remove(Key(collider1, collider2));
		}

		// ---- what the engine's other parts use ----
		internal static List<Collider> LiveColliders()
		{
			var list = new List<Collider>();
			foreach (GameObject g in Host.SceneObjects())
			{
				if (!g.activeInHierarchy) continue;
				foreach (Component c in g.m_components)
					if (c is Collider col && col.IsLive) list.Add(col);
			}
			return list;
		}

		// The solid colliders a character controller is stopped by: not its own object's or its children's.
		internal static List<Collider> SolidsFor(CharacterController controller)
		{
			var list = new List<Collider>();
			foreach (Collider c in LiveColliders())
				if (!c.isTrigger && !c.transform.IsChildOf(controller.transform) && !s_ignored.Contains(Key(c, controller))) list.Add(c);
			return list;
		}

		static (int, int) Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (x, y) : (y, x);
		}
		static bool InMask(Collider c, int mask) { return (mask & (1 << c.gameObject.layer)) != 0; }

		static float SqrDistance(Bounds b, Vector3 p)
		{
			Vector3 lo = b.min, hi = b.max;
			float sum = 0f;
			for (int i = 0; i < 3; i++)
			{
				float v = p[i] < lo[i] ? lo[i] - p[i] : p[i] > hi[i] ? p[i] - hi[i] : 0f;
				sum += v * v;
			}
			return sum;
		}

		// The nearest collider whose bounds, grown by half, the ray from origin enters within distance.
		static bool Sweep(Vector3 origin, Vector3 direction, Vector3 half, float distance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			float len = direction.magnitude;
			if (len < 1e-12f || distance < 0f) return false;
			Vector3 dir = direction / len;
			bool found = false;
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layerMask)) continue;
				Bounds shape = c.WorldBounds(), grown = shape;
				grown.extents += half;
				float t;
				int axis;
				if (!Enter(grown, origin, dir, out t, out axis) || t > distance || (found && t >= hitInfo.m_Distance)) continue;
				found = true;
				Vector3 n = Vector3.zero;
				n[axis] = dir[axis] > 0f ? -1f : 1f;
				Vector3 p = origin + dir * t - n * half[axis];
				hitInfo = new RaycastHit { m_Point = Vector3.Max(shape.min, Vector3.Min(shape.max, p)), m_Normal = n, m_Distance = t, m_Collider = c };
			}
			return found;
		}

		// Slab test: where the ray enters the box and through which axis's face; a ray starting inside meets nothing.
		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float tEnter, out int axis)
		{
			const float eps = 1e-4f;
			tEnter = float.NegativeInfinity;
			axis = -1;
			float tExit = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t0 = (lo[i] - o[i]) / d[i], t1 = (hi[i] - o[i]) / d[i];
				if (t0 > t1) { float s = t0; t0 = t1; t1 = s; }
				if (t0 > tEnter) { tEnter = t0; axis = i; }
				tExit = Math.Min(tExit, t1);
			}
			if (axis < 0 || tEnter < -eps || tEnter > tExit) return false;
			tEnter = Math.Max(tEnter, 0f);
			return true;
		}

		// ---- the fixed step: trigger and collision messages ----
		static bool IsBody(Collider c) { return c is CharacterController || c.attachedRigidbody != null; }
		static bool IsDynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

		internal static void Step()
		{
			List<Collider> all = LiveColliders();
			var boxes = all.ConvertAll(c => c.WorldBounds());
			var triggers = new Dictionary<(int, int), (Collider a, Collider b)>();
			var collisions = new Dictionary<(int, int), (Collider a, Collider b)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || s_ignored.Contains(Key(a, b)) || !boxes[i].Intersects(boxes[j])) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra != null && ra == rb) continue;
					if (a.isTrigger || b.isTrigger) { if (IsBody(a) || IsBody(b)) triggers[Key(a, b)] = (a, b); }
					else if (IsDynamic(ra) || IsDynamic(rb)) collisions[Key(a, b)] = (a, b);
				}
			var oldTriggers = s_triggers;
			var oldCollisions = s_collisions;
			s_triggers = triggers;
			s_collisions = collisions;
			foreach (var p in triggers)
			{
				string message = oldTriggers.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(p.Value.a, message, p.Value.b);
				Send(p.Value.b, message, p.Value.a);
			}
			foreach (var p in collisions)
			{
				string message = oldCollisions.ContainsKey(p.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Send(p.Value.a, message, MakeCollision(p.Value.a, p.Value.b));
				Send(p.Value.b, message, MakeCollision(p.Value.b, p.Value.a));
			}
			// A pair that ends because a collider was disabled, deactivated or destroyed sends no exit, as Unity's docs say.
			foreach (var p in oldTriggers)
				if (!triggers.ContainsKey(p.Key) && p.Value.a.IsLive && p.Value.b.IsLive)
				{
					Send(p.Value.a, "OnTriggerExit", p.Value.b);
					Send(p.Value.b, "OnTriggerExit", p.Value.a);
				}
			foreach (var p in oldCollisions)
				if (!collisions.ContainsKey(p.Key) && p.Value.a.IsLive && p.Value.b.IsLive)
				{
					Send(p.Value.a, "OnCollisionExit", MakeCollision(p.Value.a, p.Value.b));
					Send(p.Value.b, "OnCollisionExit", MakeCollision(p.Value.b, p.Value.a));
				}
		}

		// To the collider's own object, and to its rigidbody's object when that is a parent.
		static void Send(Collider self, string message, object arg)
		{
			if (!self) return;
			GameObject go = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			if (rb && rb.gameObject != go) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// One contact at the middle of the overlap; its normal points out of other, along the axis of least overlap.
		static Collision MakeCollision(Collider self, Collider other)
		{
			Bounds a = self.WorldBounds(), b = other.WorldBounds();
			Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max), n = Vector3.zero;
			int axis = 0;
			for (int i = 1; i < 3; i++) if (hi[i] - lo[i] < hi[axis] - lo[axis]) axis = i;
			n[axis] = a.center[axis] >= b.center[axis] ? 1f : -1f;
			var contact = new ContactPoint { m_Point = (lo + hi) * 0.5f, m_Normal = n };
			return new Collision { m_Collider = other, m_Rigidbody = other.attachedRigidbody, m_Contacts = new[] { contact } };
		}
	}
}
