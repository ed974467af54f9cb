/*
 * Keeps an effect on the object it was set to track: each frame it moves to the target's position.
 */
using UnityEngine;

[AddComponentMenu("Effects/Object Tracker")]
public class ObjectTracker : MonoBehaviour
{
	private Transform m_target;

	public void SetTarget(Transform target)
	{
		m_target = target;
		transform.position = m_target.position;
	}

	void LateUpdate()
	{
		if (m_target == null)
		{
			return;
		}

		transform.position = m_target.position;
	}
}
