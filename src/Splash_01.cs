/*
 * Counts down a splash display and then loads sceneToLoadName; at start it also keeps the screen
 * awake and initialises the achievement system.
 */
using UnityEngine;

public class Splash_01 : MonoBehaviour {
	public GameObject splash_01, splash_03Alt;
	public float showDuration = 6f;
	private float originShowDuration;
	public string sceneToLoadName;
	private bool thirdSplashLoaded;
	
	void Start () 
	{
		originShowDuration = showDuration;
		thirdSplashLoaded = false;
		// never sleeping
		Screen.sleepTimeout = -1;
		
		AchievementController achSys = AchievementController.Instance;
		
		// Initialise handler for achievement updates across levels
		achSys.Initialise(true);
	}
	
	void FixedUpdate()
	{
		showDuration -= Time.fixedDeltaTime;
		// With the default 6 seconds the load comes once fewer than 3 seconds remain; the flag
		// stops it repeating, and the second branch loads again after the full duration if this
		// object is still running.
		if(showDuration < originShowDuration/2f && thirdSplashLoaded == false)
		{
			thirdSplashLoaded = true;
			Application.LoadLevel(sceneToLoadName);
		}
		else if(showDuration < 0f)
		{
			Application.LoadLevel(sceneToLoadName);
		}
	}
}
