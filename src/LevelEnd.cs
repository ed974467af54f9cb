/*
 * Draws an immediate-mode level complete screen showing this level's fly egg count and the total
 * count, with a Next button that loads the hub.
 */
using UnityEngine;

public class LevelEnd : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		GUI.Label(new Rect(Screen.width/2-50,50,100,30), "Level Complete");
		GUI.Label(new Rect(Screen.width/2-80,100,130,30), "Fly Eggs Collected");
		GUI.Label(new Rect(Screen.width/2+50,100,100,30), GameManager.Instance.LevelFlyEggCount.ToString());
		GUI.Label(new Rect(Screen.width/2-50,150,100,30), "Total Fly Eggs");
		GUI.Label(new Rect(Screen.width/2+50,150,100,30), GameManager.Instance.TotalFlyEggCount.ToString());
		// GUI.Button returns true on the frame it is clicked, so LoadLevelHUB runs once per click.
		if(GUI.Button(new Rect(Screen.width-100, Screen.height-100, 50, 20), "Next"))
		{
			GameManager.Instance.LoadLevelHUB();
		}
	}

}
