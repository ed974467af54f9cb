// Stand-in for Unity's CharacterController, CollisionFlags and ControllerColliderHit (UnityEngine): an upright capsule
// that Move sweeps by its bounds, axis by axis (y, then x, then z), stopping at the first solid collider met.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class ControllerColliderHit
	{
		internal Collider m_Collider;
		internal Vector3 m_Point, m_Normal, m_MoveDirection;

		public Collider collider { get { return m_Collider; } }
		public GameObject gameObject { get { return m_Collider.gameObject; } }
		public Transform transform { get { return m_Collider.transform; } }
		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public Vector3 moveDirection { get { return m_MoveDirection; } }
	}

	public sealed class CharacterController : Collider
	{
		const float Eps = 1e-4f;
		static readonly int[] s_axes = { 1, 0, 2 };

		Vector3 m_center = Vector3.zero, m_velocity;
		float m_radius = 0.5f, m_height = 2f, m_stepOffset = 0.3f;
		CollisionFlags m_collisionFlags;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public float stepOffset { get { return m_stepOffset; } set { m_stepOffset = value; } }
		public Vector3 velocity { get { return m_velocity; } }
		public CollisionFlags collisionFlags { get { return m_collisionFlags; } }
		public bool isGrounded { get { return (m_collisionFlags & CollisionFlags.Below) != 0; } }

		// The capsule stays upright whatever the rotation; radius scales with the larger of x and z.
		internal override Bounds WorldBounds()
		{
			Vector3 s = AbsScale(transform);
			float r = m_radius * Math.Max(s.x, s.z), h = Math.Max(m_height * s.y, 2f * r);
			return new Bounds(transform.TransformPoint(m_center), new Vector3(2f * r, h, 2f * r));
		}

		public CollisionFlags Move(Vector3 motion)
		{
			if (!IsLive) return CollisionFlags.None;
			Vector3 start = transform.position, direction = motion.normalized;
			var solids = new List<KeyValuePair<Collider, Bounds>>();
			foreach (Collider c in Physics.SolidsFor(this)) solids.Add(new KeyValuePair<Collider, Bounds>(c, c.WorldBounds()));
			var hits = new List<ControllerColliderHit>();
			CollisionFlags flags = CollisionFlags.None;
			bool wasGrounded = isGrounded;
			foreach (int axis in s_axes)
			{
				float d = motion[axis];
				if (d == 0f) continue;
				var blockers = new List<Collider>();
				float allowed = Sweep(solids, axis, d, blockers);
				if (blockers.Count > 0 && axis != 1 && (wasGrounded || (flags & CollisionFlags.Below) != 0)) StepUp(solids, axis, d, blockers, ref allowed);
				Shift(axis, Math.Sign(d) * allowed);
				if (blockers.Count == 0) continue;
				flags |= axis != 1 ? CollisionFlags.Sides : d < 0f ? CollisionFlags.Below : CollisionFlags.Above;
				Bounds b = WorldBounds();
				foreach (Collider c in blockers)
				{
					Bounds o = solids.Find(p => p.Key == c).Value;
					Vector3 n = Vector3.zero, point = Vector3.Max(o.min, Vector3.Min(o.max, b.center));
					n[axis] = d > 0f ? -1f : 1f;
					point[axis] = d > 0f ? o.min[axis] : o.max[axis];
					hits.Add(new ControllerColliderHit { m_Collider = c, m_Point = point, m_Normal = n, m_MoveDirection = direction });
				}
			}
			m_collisionFlags = flags;
			float dt = Time.deltaTime;
			m_velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			foreach (ControllerColliderHit h in hits)
				if (gameObject) gameObject.SendMessage("OnControllerColliderHit", h, SendMessageOptions.DontRequireReceiver);
			return flags;
		}

		void Shift(int axis, float amount)
		{
			if (amount == 0f) return;
			Vector3 delta = Vector3.zero;
			delta[axis] = amount;
			transform.position += delta;
		}

		// How far the bounds may go along one axis; the colliders met at that distance go to blockers. A collider
		// the bounds already sink into counts when its face is not past the centre: the controller is put back on it.
		float Sweep(List<KeyValuePair<Collider, Bounds>> solids, int axis, float d, List<Collider> blockers)
		{
			Bounds b = WorldBounds();
			float best = Math.Abs(d);
			blockers.Clear();
			foreach (var s in solids)
			{
				Bounds o = s.Value;
				bool across = true;
				for (int k = 0; k < 3; k++)
					if (k != axis && !(b.min[k] < o.max[k] - Eps && b.max[k] > o.min[k] + Eps)) across = false;
				if (!across) continue;
				float near = d > 0f ? o.min[axis] : o.max[axis];
				if (d > 0f ? near < b.center[axis] : near > b.center[axis]) continue;
				float gap = d > 0f ? near - b.max[axis] : b.min[axis] - near;
				if (gap > best + Eps) continue;
				if (gap < best - Eps) blockers.Clear();
				if (gap < best) best = gap;
				blockers.Add(s.Key);
			}
			return best;
		}

		// A grounded controller blocked sideways by something no higher than stepOffset climbs onto it when there is room.
		void StepUp(List<KeyValuePair<Collider, Bounds>> solids, int axis, float d, List<Collider> blockers, ref float allowed)
		{
			float bottom = WorldBounds().min.y, rise = 0f;
			foreach (Collider c in blockers) rise = Math.Max(rise, solids.Find(p => p.Key == c).Value.max.y - bottom);
			if (rise <= 0f || rise > m_stepOffset + Eps) return;
			if (Sweep(solids, 1, rise, new List<Collider>()) < rise - Eps) return;
			Shift(1, rise);
			var after = new List<Collider>();
			float further = Sweep(solids, axis, d, after);
			if (further <= allowed + Eps) { Shift(1, -rise); return; }
			allowed = further;
			blockers.Clear();
			blockers.AddRange(after);
		}
	}
}
