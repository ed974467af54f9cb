/*
 * Timeline event that tells GameManager the level has ended, shows the score screen, then records
 * whether the next level is a cutscene level.
 */
using UnityEngine;


[USequencerEvent("Application/Load Score Screen")]
[USequencerFriendlyName("Load Score Screen")]
public class LaunchScoreScreenJD : USEventBase 
{
	public bool fireInEditor;
	public bool nextLevelCutscene;
	
	public override void FireEvent()
	{	
		GameManager.Instance.OnLevelEnd( false, false );
		GameManager.Instance.ShowScore();
		GameManager.Instance.CutsceneLevel = nextLevelCutscene;
	}

	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
