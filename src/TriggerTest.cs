/*
 * Logs when an object tagged Player enters or leaves this trigger, labelled with the configured
 * message; other objects are ignored.
 */
using UnityEngine;

public class TriggerTest : MonoBehaviour {

	public string m_displayMessage;

	void OnTriggerEnter(Collider collider) 
	{
		if(collider.gameObject.tag == "Player")
        {

			Debug.Log ("Entered " + m_displayMessage);
        }
	}

    void OnTriggerExit(Collider collider)
    {
		if(collider.gameObject.tag == "Player")
        {
			Debug.Log ("Exited "+ m_displayMessage);
        }
    }
}
