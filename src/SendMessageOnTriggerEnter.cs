using UnityEngine;

/// <summary>
/// Sends m_message to whatever enters this trigger: an ant end zone (OnAntEndZone), a worm end point (OnEndPointReached).
/// </summary>
public class SendMessageOnTriggerEnter : MonoBehaviour
{
	public string m_message;

	void OnTriggerEnter(Collider other)
	{
		other.SendMessage(m_message, SendMessageOptions.DontRequireReceiver);
	}
}
