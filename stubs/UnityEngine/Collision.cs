// Stand-in for Unity's Collision and ContactPoint (UnityEngine): what OnCollisionEnter/Stay/Exit receive.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 m_Point, m_Normal;

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		internal ContactPoint[] m_Contacts = new ContactPoint[0];

		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }
		public GameObject gameObject { get { return m_Collider != null ? m_Collider.gameObject : null; } }
		// The rigidbody's transform when the collider hit has one, else the collider's.
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider != null ? m_Collider.transform : null; } }
		public ContactPoint[] contacts { get { return m_Contacts; } }
	}
}
