/*
 * Loads the scene named by FliesSceneName when the attached widget is clicked.
 */
using UnityEngine;

public class FliesButtonAction : MonoBehaviour {
	public string FliesSceneName;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	void OnClick() {
		
		Application.LoadLevel(FliesSceneName);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
