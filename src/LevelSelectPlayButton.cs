/*
 * Play button for the level browser; FullScreenSelector fills in levelToLoad, m_levelIndex and
 * levelIsLocked as the selection changes. A click or the Shield Start button loads the level
 * through GameManager.BeginLoadLevel. In theatre mode it loads the scene directly instead.
 */
using UnityEngine;

public class LevelSelectPlayButton : MonoBehaviour
{
    #region INSPECTOR
    public string levelToLoad;
    public int m_levelIndex;
    #endregion

    public AsyncOperation async = null;

    public bool isTheatreScene = false;

    public bool levelIsLocked = true;

	void OnClick()
    {
		if(!isTheatreScene)
		{
	        if(!levelIsLocked)
	        {
	            // Setting the lock before loading makes later clicks and presses do nothing, so
	            // one press starts only one load.
	            levelIsLocked = true;
	            StartLoading();
	        }
		}
		else 
		{
			if(!levelIsLocked)
	        {
	            levelIsLocked = true;
				// Theatre clicks and Start presses save this index, which FullScreenSelector.Start
				// reads back to reopen on the same item.
				PlayerProfile.SetValue("LastPlayedCutscene", m_levelIndex);
        		GameManager.Instance.PlayerInfo.Save();
				Application.LoadLevel(levelToLoad);
	        }
		}
    }

    public void StartLoading()
    {
        GameManager.Instance.BeginLoadLevel(levelToLoad);
    }
	
	// Update is called once per frame
	void Update () 
    {
		if(!isTheatreScene)
		{
	        // Joystick fire button corresponds to Start button on the gamepad
	        if (Input.GetButtonDown("Shield Start"))
	        {
	            if(!levelIsLocked)
	            {
	                levelIsLocked = true;
	                StartLoading();
	            }
	        }
		}
		else
		{
			 if (Input.GetButtonDown("Shield Start"))
	        {
	            if(!levelIsLocked)
	            {
	                levelIsLocked = true;
					PlayerProfile.SetValue("LastPlayedCutscene", m_levelIndex);
					GameManager.Instance.PlayerInfo.Save();
					Application.LoadLevel(levelToLoad);
	            }
	        }
		}
	}
}
