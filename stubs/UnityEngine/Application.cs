// Stand-in for Unity's Application (UnityEngine): level loading by the build order of scenes, which the
// project lists in Levels.txt beside the game, quitting, platform and the persistent data path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, MetroPlayerX86 = 18,
		MetroPlayerX64 = 19, MetroPlayerARM = 20, WP8Player = 21, BB10Player = 22
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Application
	{
		static List<string> s_levels;
		static int s_loadedLevel;
		static string s_loadedLevelName = "";
		static int s_pendingLevel = -1;
		static string s_persistentDataPath;

		/// <summary>Stand-in only: whether the game asked to quit.</summary>
		public static bool quitRequested { get; private set; }
		/// <summary>The platform the game runs on (the host may set it).</summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath
		{
			get { return s_persistentDataPath ?? (s_persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData")); }
			set { s_persistentDataPath = value; PlayerPrefs.Reload(); }
		}

		static List<string> Levels
		{
			get
			{
				if (s_levels == null)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Levels.txt");
					s_levels = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToList() : new List<string>();
				}
				return s_levels;
			}
		}

		public static int levelCount { get { return Levels.Count; } }
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }

		public static void LoadLevel(string name)
		{
			int index = Levels.IndexOf(name);
			if (index < 0) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			s_pendingLevel = index;
		}
		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Levels.Count) { Debug.LogError("Level '" + index + "' couldn't be loaded because it has not been added to the build settings."); return; }
			s_pendingLevel = index;
		}

		public static void Quit() { quitRequested = true; PlayerPrefs.Save(); }

		/// <summary>Stand-in only: the scene the host starts in (the first scene, index 0, unless told).</summary>
		public static void SetStartLevel(int index) { s_loadedLevel = index; s_loadedLevelName = index < Levels.Count ? Levels[index] : ""; }

		internal static void ResetLevels() { s_pendingLevel = -1; quitRequested = false; platform = RuntimePlatform.WindowsPlayer; SetStartLevel(0); }

		// At the end of the frame: the scene's objects go, except those kept by DontDestroyOnLoad, which are told.
		internal static void ProcessLevelLoad()
		{
			if (s_pendingLevel < 0) return;
			int index = s_pendingLevel;
			s_pendingLevel = -1;
			Host.UnloadScene();
			SetStartLevel(index);
			Host.Broadcast("OnLevelWasLoaded", index);
		}
	}
}
