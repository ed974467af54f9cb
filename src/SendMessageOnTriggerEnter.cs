/*
 * A zone in the level: sends m_message to whatever enters its trigger, such as an ant's end zone
 * (OnAntEndZone) or a worm's end point (OnEndPointReached).
 */
using UnityEngine;

public class SendMessageOnTriggerEnter : MonoBehaviour
{
	public string m_message;

	void OnTriggerEnter( Collider other )
	{
		other.SendMessage( m_message, SendMessageOptions.DontRequireReceiver );
	}
}
