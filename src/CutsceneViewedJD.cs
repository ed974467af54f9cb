/*
 * A uSequencer event that, when fired, writes the Viewed flag under the key cutsceneName + "/Seen"
 * in the player profile and saves the profile at once.
 */
using UnityEngine;

[USequencerEvent("Cutscene/Viewed")]
[USequencerFriendlyName("Cutscene Viewed")]
class CutsceneViewedJD : USEventBase
{	
	public bool Viewed = false;
	public string cutsceneName;
	
	public override void FireEvent()
	{
		//check for default setting of cutscene name in inspector.
		if(string.IsNullOrEmpty(cutsceneName)){ 
			cutsceneName = Application.loadedLevelName; //if a given cutscene name is blank in the inspector, this will fill the current scene.
		}
		// With cutsceneName "Intro" the key becomes "Intro/Seen".
		PlayerProfile.SetValue(cutsceneName + "/Seen", Viewed);	
		PlayerProfile.Save();
	}

	public override void ProcessEvent (float deltaTime)
	{
		//nothing		
	}
}
