/*
 * Quits the application on click and hides the ConfirmQuit object found by name at start.
 */
using UnityEngine;

public class QuitButtonController : MonoBehaviour {

	GameObject confirmPopup;
	
	// Use this for initialization
	void Start () {
		confirmPopup = GameObject.Find("ConfirmQuit");
	}

	void OnClick ()
	{
		Application.Quit ();
		NGUITools.SetActive (confirmPopup, false);
	}
}
