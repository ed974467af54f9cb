// Stand-in for the ManagedSteam Unity host behaviour: starts the Steam wrapper on first use and runs its callback pump every frame.
using ManagedSteam;
using UnityEngine;

public class Steamworks : MonoBehaviour
{
	static Steam s_steam;
	static Steamworks s_host;

	public static Steam SteamInterface
	{
		get
		{
			// A new host (the first use, or after the scene was cleared) starts a new session.
			if (s_host == null)
			{
				s_steam = new Steam(Steam.DefaultAppID);
				GameObject go = new GameObject("Steamworks");
				DontDestroyOnLoad(go);
				s_host = go.AddComponent<Steamworks>();
			}
			return s_steam;
		}
	}

	void Update()
	{
		if (s_host == this && s_steam != null) s_steam.RunCallbacks();
	}

	void OnDestroy()
	{
		if (s_host == this) s_host = null;
	}
}
