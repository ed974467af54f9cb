/*
 * Sends DisableControls with a forced banking angle to whatever enters this trigger, and
 * EnableControls when it leaves; objects without those handlers are skipped.
 */
using UnityEngine;

public class TriggerDisableControl : MonoBehaviour
{
	public float m_bankingAngle = 0.0f;

	void OnTriggerEnter(Collider other)
	{
        // Force aircraft banking angle
		other.gameObject.SendMessage("DisableControls",m_bankingAngle,SendMessageOptions.DontRequireReceiver);
	}

	void OnTriggerExit(Collider other)
	{
        other.gameObject.SendMessage("EnableControls",SendMessageOptions.DontRequireReceiver);
    }
}
