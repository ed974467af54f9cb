/*
 * Connects game code to Steam achievements. Callers reach a single controller through Instance and
 * name achievements by friendly name. The controller maps each name to an ID through the
 * m_achievements table, saves the progress in PlayerPrefs and, once progress reaches 100, sets the
 * achievement and stores stats through the Steamworks interface. Initialise checks the Steam
 * login, re-sends completed achievements saved locally and requests current stats; a failed
 * request sets a flag that Update retries. Steam stats callbacks are attached in OnEnable and
 * removed in OnDisable, and the platform-named handlers keep a per-ID "_retry" flag in
 * PlayerPrefs.
 */
using UnityEngine;
using ManagedSteam;
using ManagedSteam.CallbackStructures;
using System;
using System.Collections.Generic;

public class AchievementController : MonoBehaviour
{
    /// <summary>
    /// One row of the inspector-edited lookup table. Lookups match friendlyName, and
    /// achievementIDiOS is both the ID sent to Steam and the PlayerPrefs key.
    /// </summary>
    [Serializable]
    public class AchievementMapEntry
    {
        public string friendlyName;
        public string achievementID;
        public string achievementIDiOS;
    }

    /// <summary>
    /// One achievement's snapshot, filled in by OnSteamUserStatsReceieved.
    /// </summary>
    public class SteamAchievementData
    {
        public string achievementID;
        public float achievementProgress;
    }
    /// <summary>
    /// Backing field for Instance; it stays null if Create cannot find the prefab.
    /// </summary>
    private static AchievementController s_me = null;
    /// <summary>
    /// Rebuilt from scratch each time a successful stats callback for this app arrives.
    /// </summary>
    private List<SteamAchievementData> m_steamAchievementData;
    /// <summary>
    /// Polled by Update: while true, RequestCurrentStats is called every frame until one call
    /// returns true.
    /// </summary>
    private bool m_retrySteamRequestForStats;

    public AchievementMapEntry[] m_achievements;
    /// <summary>
    /// Set by Initialise from the Steam login state or by PlayerAuthenticated, and cleared on
    /// failed authentication or logout; once true, Initialise returns at once.
    /// </summary>
    private bool m_isAuthenticated;
    /// <summary>
    /// Remembers a ShowAchievementScreen request made before authentication; PlayerAuthenticated
    /// consumes it.
    /// </summary>
    private bool m_showAchievementsOnAuth;

    private void Start()
    {
        m_isAuthenticated = false;
        m_showAchievementsOnAuth = false;
        // Keeps the controller alive across scene loads so the object held in s_me stays valid.
        DontDestroyOnLoad(gameObject);
    }

    static private void Create()
    {
        // Loads the prefab named AchievementManager from a Resources folder; if it is missing,
        // s_me stays null and Instance returns null.
        GameObject template = Resources.Load("AchievementManager") as GameObject;
        if (template != null)
        {
            GameObject go = Instantiate(template) as GameObject;
            s_me = go.GetComponent<AchievementController>();
        }
    }

    public static AchievementController Instance
    {
        get
        {
            if(s_me == null)
            {
                // On first access every controller already in the scene is destroyed, so only the
                // one instantiated by Create remains.
                AchievementController[] controllers = FindObjectsOfType(typeof(AchievementController)) as AchievementController[];
                if (controllers != null)
                {
                    foreach( AchievementController obj in controllers )
                    {
                        Destroy(obj.gameObject);
                    }
                }
                Create();
            }
            return s_me;

        }
    }

    public void Initialise(bool silentAuth)
    {
        if(m_isAuthenticated)
        {
            return;
        }

        // Counts as authenticated only when the Steam interface exists and its user reports being
        // logged on.
        m_isAuthenticated = Steamworks.SteamInterface != null && Steamworks.SteamInterface.User.IsLoggedOn();
        if (!m_isAuthenticated)
        {
            m_retrySteamRequestForStats = true;
        }

        if (m_isAuthenticated)
        {
            // Re-sends completed achievements saved in PlayerPrefs before cloud stats are fetched.
            TryReawardFailedAchievements();
            //Make sure we update our local data with what we have stored on the cloud.
            if (!Steamworks.SteamInterface.Stats.RequestCurrentStats())
            {
                // When the request returns false, Update retries it each frame.
                m_retrySteamRequestForStats = true;
            }
        }
    }

    void Update()
    {
        if (m_retrySteamRequestForStats)
        {
            // The flag stays true on failure, so the request is repeated on the next frame.
            if (!Steamworks.SteamInterface.Stats.RequestCurrentStats())
            {
                Debug.Log("RequestStats Failed!");
                m_retrySteamRequestForStats = true;
            }
            else
            {
                m_retrySteamRequestForStats = false;
            }
        }
    }

    void OnEnable()
    {
        if (Steamworks.SteamInterface != null)
        {
            // Handlers are attached only if the Steam interface already exists when the component
            // is enabled.
            Steamworks.SteamInterface.Stats.UserStatsReceived += OnSteamUserStatsReceieved;
            Steamworks.SteamInterface.Stats.UserAchievementStored += OnSteamUserAchievementStored;
            Steamworks.SteamInterface.Stats.UserStatsStored += OnSteamUserStatsStored;
        }
    }

    void OnDisable()
    {
        if (Steamworks.SteamInterface != null)
        {
            Steamworks.SteamInterface.Stats.UserStatsReceived -= OnSteamUserStatsReceieved;
            Steamworks.SteamInterface.Stats.UserAchievementStored -= OnSteamUserAchievementStored;
            Steamworks.SteamInterface.Stats.UserStatsStored -= OnSteamUserStatsStored;
        }
    }

    public void ShowAchievementScreen()
    {
        if (!m_isAuthenticated)
        {
            m_showAchievementsOnAuth = true;
            Initialise(false);
            return;
        }
    }

    /// <summary>
    /// Platform-specific entry points that forward to PlayerAuthenticated with a platform label.
    /// </summary>
    void PlayerAuthenticatedIOS()
    {
        PlayerAuthenticated("iOS");
    }
    void PlayerAuthenticatedGameCircle()
    {
        PlayerAuthenticated("GameCircle");
    }

    void PlayerAuthenticated(string info)
    {
        if (m_isAuthenticated == false)
        {
            m_isAuthenticated = true;
        }

        // A screen request queued before authentication is cleared and replayed here.
        if (m_showAchievementsOnAuth)
        {
            m_showAchievementsOnAuth = false;
            ShowAchievementScreen();
        }

        //Reinstate the old achievements as the player is now authenticated
        TryReawardFailedAchievements();
    }

    void PlayerFailedToAuthenticate(string error)
    {
        m_isAuthenticated = false;
    }

    void PlayerLoggedOut()
    {
        m_isAuthenticated = false;
    }

    /// <summary>
    /// Linear search by friendly name that returns the achievementIDiOS of the first match, or an
    /// empty string when no entry matches.
    /// </summary>
    private string GetAchievementIDForName(string achievementName)
    {
        foreach(AchievementMapEntry entry in m_achievements)
        {
            if(achievementName == entry.friendlyName)
            {
                return entry.achievementIDiOS;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Treats the achievement as complete by reporting 100 percent progress.
    /// </summary>
    public void SetAchievement(string achievementName)
    {
        ReportAchievementProgress(achievementName, 100.0f);
    }
    
    public void ReportAchievementProgress(string achievementName, float percentProgress)
    {
        string id = GetAchievementIDForName(achievementName);
        //Store the player's progress locally, in case the cloud save fails (if the connection drops, for example)
        PlayerPrefs.SetFloat(id, percentProgress);

        // A name with no entry resolves to an empty ID and is not sent to Steam.
        if (id != string.Empty)
        {
            TryAwardAchievement(id, percentProgress);
        }
    }

    private void TryAwardAchievement(string achievementID, float progress)
    {
        // Only completion unlocks. For example, 99.9 is saved locally but nothing is sent, while
        // 100 sets the achievement and calls StoreStats to upload it.
        if (progress >= 100.0f)
        {
            Steamworks.SteamInterface.Stats.SetAchievement(achievementID);
            Steamworks.SteamInterface.Stats.StoreStats();
        }
    }

    //Attempt to save any achievement data that didn't upload previously due to connection failure etc
    void TryReawardFailedAchievements()
    {
        foreach (AchievementMapEntry key in m_achievements)
        {
            string id = key.achievementIDiOS;
            bool retry = PlayerPrefs.GetInt(id + "_retry") == 1;
            // GetFloat returns 0 for IDs never reported, so TryAwardAchievement skips them; only
            // saved values of 100 or more are sent again.
            float progress = PlayerPrefs.GetFloat(id);
            TryAwardAchievement(id, progress);
        }
    }

    void LicenseCheckFailedEvent()
    {

    }

    void ReportAchievementFailed(string error)
    {
    }

    void UnlockAchievementFailedEventIOS(string id)
    {
        UnlockAchievementFailedEvent(id, "iOS");
    }

    /// <summary>
    /// Marks the ID for retry by setting its "_retry" key to 1 and saving PlayerPrefs at once.
    /// </summary>
    void UnlockAchievementFailedEvent(string achievementId, string error)
    {
        PlayerPrefs.SetInt(achievementId + "_retry", 1);
        PlayerPrefs.Save();
    }

    void UnlockAchievementSucceededEventIOS(string id)
    {
        UnlockAchievementSucceededEvent(id, true);
    }
    
    /// <summary>
    /// Clears the retry mark back to 0 and saves at once.
    /// </summary>
    void UnlockAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
    {
        PlayerPrefs.SetInt(achievementId + "_retry", 0);
        PlayerPrefs.Save();
    }
    
    void IncrementAchievementFailedEvent(string achievementId, string error)
    {
        PlayerPrefs.SetInt(achievementId + "_retry", 1);
        PlayerPrefs.Save();
    }
    
    void IncrementAchievementSucceededEvent(string achievementId, bool newlyUnlocked)
    {
        PlayerPrefs.SetInt(achievementId + "_retry", 0);
        PlayerPrefs.Save();
    }

    //Callback while retrieving our achievements from the Steam services.
    private void OnSteamUserStatsReceieved( UserStatsReceived statsReceived )
    {
        // Ignores callbacks for a different app ID.
        if( statsReceived.GameID.AsUInt64 != Steamworks.SteamInterface.AppID.AsUInt64 )
        {
            return;
        }
        
        // A failed result leaves the previous list untouched.
        if( statsReceived.Result != SteamTypes.Result.OK )
        {
            return;
        }


        // Builds one entry per map row, in table order, holding the ID and the sender field of the
        // GetAchievementAchievedPercent result.
        m_steamAchievementData = new List<SteamAchievementData>();
        foreach (AchievementMapEntry entry in m_achievements)
        {
            StatsGetAchievmentAchievedPercent achievementProgress = Steamworks.SteamInterface.Stats.GetAchievementAchievedPercent(entry.achievementIDiOS); 

            SteamAchievementData steamAchievementData = new SteamAchievementData();
            steamAchievementData.achievementID = entry.achievementIDiOS;
            steamAchievementData.achievementProgress = achievementProgress.sender;
            m_steamAchievementData.Add(steamAchievementData);
        }
    }

    private void OnSteamUserAchievementStored( UserAchievementStored stored )
    {
        // Callbacks for other app IDs are filtered out here as well.
        if( stored.GameID.AsUInt64 != Steamworks.SteamInterface.AppID.AsUInt64 )
        {
            return;
        }
    }
    
    private void OnSteamUserStatsStored( UserStatsStored stored )
    {
        if( stored.GameID.AsUInt64 != Steamworks.SteamInterface.AppID.AsUInt64 )
        {
            return;
        }
        
        if( stored.Result != SteamTypes.Result.OK )
        {
            return;
        }
    }
}
