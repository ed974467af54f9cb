/*
 * Timeline event whose fire and process steps are empty, so firing it changes nothing in the
 * scene.
 */
using UnityEngine;

[USequencerEvent("Character/changeWeaponVis")]
[USequencerFriendlyName("Change Weapon Vis")]
public class changeWeaponVisJD : USEventBase 
{
	public int weapon;
	public int weaponVersion;
	public bool keepOldWeaponVis = false;
	public bool isPlayerFlying = false;
	
	public override void FireEvent()
	{
		
	}
	
	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
