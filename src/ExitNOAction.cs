/*
 * On click, hides the exit panel and brings the pause panel back, undoing what ExitLevelAction
 * does.
 */
using UnityEngine;

public class ExitNOAction : MonoBehaviour {
	public GameObject PausePanel;
	public GameObject ExitPanel;
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnClick() {
		NGUITools.SetActive(ExitPanel, false );
		NGUITools.SetActive(PausePanel, true);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
