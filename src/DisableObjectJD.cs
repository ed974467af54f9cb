/*
 * Deactivates objectToDisable when a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class DisableObjectJD : MonoBehaviour {
	
	public GameObject objectToDisable;
	
	void OnTriggerEnter(Collider other){
		if ( other.CompareTag("Player") ) {
			objectToDisable.SetActive(false);
		}
	}
}
