/*
 * Trigger that takes control away from the first Player-tagged object when the player enters. The
 * platformer controller goes into cutscene mode with the animator's Speed set to 0, or, when
 * isPlayerFlying is set, the fly-chase controller is disabled. enablePlayerControlsJD undoes this.
 */
using UnityEngine;
	
public class disablePlayerControlsJD : MonoBehaviour {
	
	public bool isPlayerFlying = false;
	public bool isPlayerTrigger = true;
	Animator characterAnimator;
	
	void OnTriggerEnter(Collider other){
		if (other.CompareTag("Player") && isPlayerTrigger){
			
			GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
			// The array is not empty here, since the entering collider is itself tagged Player.
			GameObject playerCharacter = player[0];
			
			//if the player is not flying
			if(!isPlayerFlying){
				
				PlayerPlatformerController platformerController = playerCharacter.GetComponent<PlayerPlatformerController>();
				platformerController.SetCutsceneMode(true);
				characterAnimator = playerCharacter.GetComponent<Animator>();
				characterAnimator.SetFloat("Speed", 0);
			}else{
				//if the player is flying
				PlayerFlyChaseController flyController = playerCharacter.GetComponent<PlayerFlyChaseController>();
				flyController.enabled = false;
			}
		}
	}
}
