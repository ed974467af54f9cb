/*
 * On start, saves the build index after this scene as the next level to load, and raises the
 * stored furthest level when this scene is beyond it.
 */
using UnityEngine;

public class CutsceneLatestLevelUpdate : MonoBehaviour
{
	void Start()
	{
		int currLevel = Application.loadedLevel;
		int furthestLevel = (int)PlayerProfile.GetValue( "Furthest Level", 11 );

		PlayerProfile.SetValue( "LevelNextToLoad", currLevel + 1 );
		
		if( currLevel > furthestLevel ) 
		{
			PlayerProfile.SetValue( "Furthest Level", currLevel );
		}
		
		PlayerProfile.Save();
	}
}
