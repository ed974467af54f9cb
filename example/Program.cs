// The start: Unity's player would load the first scene and run its scripts. This does that host part
// and no more: it creates what the splash scene holds (the splash object with Splash_01, its next scene
// set as the scene sets it), runs frames until the level changes, and prints what happened.
using System;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		Host.Reset();
		GameObject splash = new GameObject("Splash");
		Splash_01 script = splash.AddComponent<Splash_01>();
		script.sceneToLoadName = args.Length > 0 ? args[0] : "Main Menu";
		string first = Application.loadedLevelName;
		Console.WriteLine("Scene: " + first + " (splash for " + script.showDuration + " s)");

		while (Application.loadedLevelName == first && Time.time < 60f) Host.Step();

		AchievementController achievements = AchievementController.Instance;
		Console.WriteLine("Achievements initialised: " + (achievements != null) + ", " + achievements.m_achievements.Length
			+ " mapped, Steam user logged on: " + Steamworks.SteamInterface.User.IsLoggedOn());
		bool loaded = Application.loadedLevelName != first;
		Console.WriteLine((loaded ? "Loaded level " + Application.loadedLevel + " \"" + Application.loadedLevelName + "\" at " : "No level was loaded by ") + Time.time.ToString("0.00") + " s");
		return loaded ? 0 : 1;
	}
}
