/*
 * On click, restores the pause and exit panels, clears the UI selection, resumes the game, then
 * loads the scene named by mainMenuName.
 */
using UnityEngine;

public class ExitYESAction : MonoBehaviour {
	public GameObject PausePanel;
	public GameObject ExitPanel;
	public string mainMenuName;
	
	void OnClick() {

        NGUITools.SetActive(PausePanel, true);
        NGUITools.SetActive(ExitPanel, false);
		UICamera.selectedObject = null;
		GameManager.Instance.Resume();
		Application.LoadLevel(mainMenuName);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
