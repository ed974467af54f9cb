// Stand-in for Unity's Collider, BoxCollider, SphereCollider, CapsuleCollider and MeshCollider (UnityEngine): each
// answers with its world axis-aligned bounds, taken from its shape, its transform's position, rotation and lossy scale.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal bool m_enabled = true;
		bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { Rigidbody rb = t.gameObject.GetComponent<Rigidbody>(); if (rb != null) return rb; }
				return null;
			}
		}
		// Empty when the collider is disabled or its object inactive, as Unity's are.
		public Bounds bounds { get { return IsLive ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); } }

		internal bool IsLive { get { return !m_destroyed && m_enabled && m_gameObject != null && !m_gameObject.m_destroyed && m_gameObject.m_inScene && m_gameObject.activeInHierarchy; } }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// The axis-aligned box around a local box carried by the transform.
		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 h = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center - h), Vector3.zero);
			for (int i = 1; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z)));
			return b;
		}
		internal static Vector3 AbsScale(Transform t) { Vector3 s = t.lossyScale; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center = Vector3.zero, m_size = Vector3.one;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }
		internal override Bounds WorldBounds() { return BoxBounds(transform, m_center, m_size); }
	}

	public class SphereCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		internal override Bounds WorldBounds()
		{
			Vector3 s = AbsScale(transform);
			float r = m_radius * Math.Max(s.x, Math.Max(s.y, s.z));
			return new Bounds(transform.TransformPoint(m_center), Vector3.one * (2f * r));
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f, m_height = 2f;
		int m_direction = 1;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public float radius { get { return m_radius; } set { m_radius = value; } }
		public float height { get { return m_height; } set { m_height = value; } }
		public int direction { get { return m_direction; } set { m_direction = value; } }
		internal override Bounds WorldBounds()
		{
			Vector3 s = AbsScale(transform), axis = Vector3.zero;
			int d = Mathf.Clamp(m_direction, 0, 2);
			axis[d] = 1f;
			float r = m_radius * Math.Max(s[(d + 1) % 3], s[(d + 2) % 3]);
			float half = Math.Max(m_height * s[d] * 0.5f - r, 0f);
			Vector3 c = transform.TransformPoint(m_center), a = transform.rotation * axis * half;
			Bounds b = new Bounds(c + a, Vector3.one * (2f * r));
			b.Encapsulate(new Bounds(c - a, Vector3.one * (2f * r)));
			return b;
		}
	}

	// No mesh is kept: the collider is the box its mesh's bounds would give, set with center and size (stand-in only).
	public class MeshCollider : Collider
	{
		Vector3 m_center = Vector3.zero, m_size = Vector3.one;
		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }
		internal override Bounds WorldBounds() { return BoxBounds(transform, m_center, m_size); }
	}
}
