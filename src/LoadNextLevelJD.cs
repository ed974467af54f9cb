/*
 * Timeline event that loads the level after the current build index, either directly or through
 * GameManager's loading-screen path.
 */
using UnityEngine;

[USequencerEvent("Application/Load Next Level")]
[USequencerFriendlyName("Load Next Level")]
public class LoadNextLevelJD : USEventBase 
{
	public bool fireInEditor;
	public bool showLoadScreen = false;
	public bool specialLoad;
	
	public override void FireEvent()
	{	
		int levelToLoad = Application.loadedLevel+1;
		// The direct path returns when the index is past the last build index, and also outside
		// play mode unless fireInEditor is set; the loading-screen path passes the index on
		// unchecked.
		if ( showLoadScreen == false ){
			if (levelToLoad < 0)
				return;
			if (levelToLoad >= Application.levelCount)
				return;
			if (!Application.isPlaying && fireInEditor == false)
				return;
			if ( levelToLoad != -1 ){
				Application.LoadLevel( levelToLoad );
			}
		}
		else
		{
			GameManager.Instance.BeginLoadLevel( levelToLoad, specialLoad );
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
