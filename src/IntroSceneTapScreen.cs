/*
 * Hides the skip button at start; each tap gesture from FingerGestures then toggles it between
 * shown and hidden, tracked by skipIsShowing.
 */
using UnityEngine;

public class IntroSceneTapScreen : MonoBehaviour {
	
	public GameObject skipButton;
	bool skipIsShowing = false;
	
	// Use this for initialization
	void Start () {
		NGUITools.SetActive(skipButton, false);
	}
	
	void OnTap(TapGesture gesture) {
		print("Tapped Screen");
		if (!skipIsShowing) {
			NGUITools.SetActive(skipButton, true);
			skipIsShowing = true;
		}
		else {
			NGUITools.SetActive(skipButton, false);
			skipIsShowing = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
