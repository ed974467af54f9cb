// Stand-in for Unity's Unity-4 component shortcuts (UnityEngine): renderer, audio, animation and camera on
// GameObject and Component (GetComponent of that type), and GameObject.SampleAnimation.
namespace UnityEngine
{
	public sealed partial class GameObject
	{
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		// Clips hold no curves here, so sampling leaves the pose as it is.
		public void SampleAnimation(AnimationClip clip, float time) { }
	}

	public partial class Component
	{
		public Renderer renderer { get { return m_gameObject.GetComponent<Renderer>(); } }
		public AudioSource audio { get { return m_gameObject.GetComponent<AudioSource>(); } }
		public Animation animation { get { return m_gameObject.GetComponent<Animation>(); } }
		public Camera camera { get { return m_gameObject.GetComponent<Camera>(); } }
	}
}
