/*
 * Timeline event that clears broomEquip on the first Player-tagged object and equips the fly
 * swatter; with no such object, it does nothing.
 */
using UnityEngine;

[USequencerEvent("Weapon/Change Weapon")]
[USequencerFriendlyName("Change Weapon")]
public class TurnOffBroomCharacterJD : USEventBase 
{
	public bool fireInEditor;
	
	public override void FireEvent()
	{	
		GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
		
		if (player.Length > 0) {
			GameObject character = player[0];
			PlayerPlatformerController control = character.GetComponent< PlayerPlatformerController >();
			control.broomEquip = false;
			control.EquipWeapon(PlayerUtil.Weapon.FlySwatter);
		}
	}

	public override void ProcessEvent(float deltaTime)
	{	
	}
}
