/*
 * Timeline event that shows or hides the HUD; hiding it also sets the HUD state to None.
 */
using UnityEngine;

[USequencerEvent("GUI/TurnOffOn")]
[USequencerFriendlyName("Turn Off On GUI")]
class TurnOffOnGUIJD : USEventBase
{
	public bool On;
	
	public override void FireEvent()
	{
		if( On )
		{
			GameManager.Instance.HUDManager.EnableHUD( On );
			// When showing, the HUD state follows the player type: Platformer for the platformer
			// player, Chase for any other type.
			if( GameManager.Instance.CurrentPlayerType == PlayerStateManager.PlayerType.Platformer )
		    	GameManager.Instance.HUDManager.SetHUDState( HUDManager.HUDState.Platformer );
			else
				GameManager.Instance.HUDManager.SetHUDState( HUDManager.HUDState.Chase );
		}
		else
		{
			GameManager.Instance.HUDManager.EnableHUD( On );
			GameManager.Instance.HUDManager.SetHUDState( HUDManager.HUDState.None );
		}
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}
}
