/*
 * Shows or hides each listed fly object once at start, based on flags saved in the player profile.
 */
using UnityEngine;

public class FliesUnlockVisibility : MonoBehaviour 
{
    [System.Serializable]
    public class FlyInfo
    {
        public string m_flyName;
        public GameObject m_fly;
    }

    public FlyInfo[] m_flies;

	// Use this for initialization
	void Start () 
    {
        foreach (FlyInfo flyInfo in m_flies)
        {
            // A fly is shown if its own profile key is true or the global unlocked_all flag is
            // set.
            bool unlocked = (bool)PlayerProfile.GetValue(flyInfo.m_flyName, false) || (bool)PlayerProfile.GetValue("unlocked_all", false);
            flyInfo.m_fly.SetActive(unlocked);
        }
	}
}
