/*
 * Loads a scene when the jump input is pressed or on click: the scene named in LevelName, or the
 * next build index when LevelName is empty.
 */
using UnityEngine;

public class LoadNextLevelAButtonJD : MonoBehaviour {
	public string LevelName;
	
	private InputManager inputManager;
	
	// Use this for initialization
	void Start () {
		inputManager = GameManager.Instance.InputManager;
	}
	
	void OnClick ()
	{
		if (LevelName == string.Empty)
		{
			// E.g. from build index 2 this loads index 3.
			int lvlIndx = Application.loadedLevel + 1; // increment loaded level index by 1;
			Application.LoadLevel(lvlIndx);
		}
		else
		{
			Application.LoadLevel(LevelName);
		}
	}

	void Update ()
	{
		// Polled every frame, so each frame with JumpPressed true issues the load.
		if(inputManager.JumpPressed == true)
		{
			OnClick();
		}
	}
}
