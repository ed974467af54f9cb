/*
 * Platform flags for the platform the game runs on: touch devices (phones, tablets, Windows Store)
 * and desktop players or editors. The Shield features are for Android builds made with the SHIELD
 * define.
 */
using UnityEngine;

public static class UnityDefines
{
#if SHIELD
	const bool SHIELD_BUILD = true;
#else
	const bool SHIELD_BUILD = false;
#endif

	public static bool IsTouch
	{
		get
		{
			RuntimePlatform platform = Application.platform;
			return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer || platform == RuntimePlatform.WP8Player ||
				platform == RuntimePlatform.MetroPlayerX86 || platform == RuntimePlatform.MetroPlayerX64 || platform == RuntimePlatform.MetroPlayerARM;
		}
	}

	public static bool IsPC
	{
		get
		{
			RuntimePlatform platform = Application.platform;
			return platform == RuntimePlatform.WindowsPlayer || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXPlayer ||
				platform == RuntimePlatform.OSXEditor || platform == RuntimePlatform.LinuxPlayer;
		}
	}

	public static bool UseShieldFeatures
	{
		get { return SHIELD_BUILD && Application.platform == RuntimePlatform.Android; }
	}
}
