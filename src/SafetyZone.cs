/// <summary>
/// Sends EnteredSafetyZone to any Enemy- or Bug-tagged collider entering this trigger.
/// </summary>
public class SafetyZone : UnityEngine.MonoBehaviour
{
	private void OnTriggerEnter(UnityEngine.Collider other)
	{
		if (other.tag == "Enemy" || other.tag == "Bug")
		{
			// Tagged objects without a handler raise no error.
			other.gameObject.SendMessage("EnteredSafetyZone", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
	}
}
