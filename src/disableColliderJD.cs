/*
 * Trigger that disables the BoxCollider on colliderToDisable when a Player-tagged collider enters,
 * provided isPlayerTrigger is set and the target is assigned.
 */
using UnityEngine;

public class disableColliderJD : MonoBehaviour {
	
	public GameObject colliderToDisable;
	public bool isPlayerTrigger = true;
	
	void OnTriggerEnter(Collider other){
		if (other.CompareTag("Player") && isPlayerTrigger){
			if(colliderToDisable != null){
				BoxCollider boxCollider = colliderToDisable.GetComponent<BoxCollider>();
				boxCollider.enabled = false;
			}
		}
	}
}
