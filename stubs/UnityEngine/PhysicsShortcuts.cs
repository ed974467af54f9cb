// Stand-in for Unity's Unity-4 physics shortcuts (UnityEngine): rigidbody, collider and constantForce on GameObject and
// Component, each the object's first component of that type.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public ConstantForce constantForce { get { return GetComponent<ConstantForce>(); } }
	}

	public partial class Component
	{
		public Rigidbody rigidbody { get { return m_gameObject.GetComponent<Rigidbody>(); } }
		public Collider collider { get { return m_gameObject.GetComponent<Collider>(); } }
		public ConstantForce constantForce { get { return m_gameObject.GetComponent<ConstantForce>(); } }
	}
}
