/*
 * On click, shows the exit panel and hides the pause panel, replacing one menu with the other.
 */
using UnityEngine;

public class ExitLevelAction : MonoBehaviour {
	public GameObject PausePanel;
	public GameObject ExitPanel;

	// Use this for initialization
	void Start () {
	
	}
	
	void OnClick() {
		NGUITools.SetActive(ExitPanel, true );
		NGUITools.SetActive(PausePanel, false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
