// Stand-in for Unity's Rigidbody and ConstantForce (UnityEngine): the body keeps its values and moves only when told
// to (position, MovePosition); forces change its velocity as one fixed step of ForceMode.Force would, and nothing
// integrates velocity, gravity or constant forces into motion.
namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		Vector3 m_velocity;
		float m_mass = 1f, m_drag;
		bool m_isKinematic, m_useGravity = true, m_freezeRotation;

		public Vector3 velocity { get { return m_velocity; } set { m_velocity = value; } }
		public float mass { get { return m_mass; } set { m_mass = value; } }
		public float drag { get { return m_drag; } set { m_drag = value; } }
		public bool isKinematic { get { return m_isKinematic; } set { m_isKinematic = value; } }
		public bool useGravity { get { return m_useGravity; } set { m_useGravity = value; } }
		public bool freezeRotation { get { return m_freezeRotation; } set { m_freezeRotation = value; } }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void AddForce(Vector3 force) { if (!m_isKinematic && m_mass > 0f) m_velocity += force / m_mass * Time.fixedDeltaTime; }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 force) { AddForce(transform.TransformDirection(force)); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		// The linear part only: no rotation is simulated.
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force); }
	}

	[RequireComponent(typeof(Rigidbody))]
	public sealed class ConstantForce : Behaviour
	{
		Vector3 m_force;
		public Vector3 force { get { return m_force; } set { m_force = value; } }
	}
}
