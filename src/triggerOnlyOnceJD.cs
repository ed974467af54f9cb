/*
 * Disables its own collider when the Player enters, so the trigger fires only once.
 */
using UnityEngine;

public class triggerOnlyOnceJD : MonoBehaviour {
	
	void OnTriggerEnter(Collider character){
		if (character.tag ==  "Player") {
			
			//turn off collider
			gameObject.collider.enabled = false;
		}
	}	
}
