/*
 * Timeline event that hands control back to the first object tagged Player. It ends the platformer
 * controller's cutscene mode or re-enables the fly-chase controller, reversing what
 * disablePlayerControlsJD does.
 */
using UnityEngine;

[USequencerEvent("Player/enablePlayerControls")]
[USequencerFriendlyName("Enable Player Controls")]
public class enablePlayerControlsJD : USEventBase {
	
	public bool isPlayerFlying = false;
	
	public override void FireEvent()
	{
		GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
		// Expects a Player-tagged object to exist; with none, indexing the empty array throws.
		GameObject playerCharacter = player[0];
		
		if(!isPlayerFlying){
			PlayerPlatformerController platformerController = playerCharacter.GetComponent<PlayerPlatformerController>();
			platformerController.SetCutsceneMode(false);
		}else{
			PlayerFlyChaseController flyController = playerCharacter.GetComponent<PlayerFlyChaseController>();
			flyController.enabled = true;
		}
	}

	public override void ProcessEvent(float deltaTime){
	}
	
}
