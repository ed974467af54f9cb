/*
 * A key press turns the child objects on or off. When m_showDebugButtons is set, immediate-mode
 * buttons edit PlayerProfile values and clear achievements through the Steamworks stats interface.
 */
using UnityEngine;

public class DebugUIToggle : MonoBehaviour 
{
	public KeyCode m_toggleKey = KeyCode.U;
	
	public bool m_showDebugButtons = false;
	private bool m_nextState= false;
	void Update () 
	{
		if (Input.GetKeyDown(m_toggleKey))
		{
			// m_nextState starts false, so the first press hides the children and each later press
			// reverses the last.
			NGUITools.SetActiveChildren(gameObject, m_nextState);
			m_nextState = !m_nextState;
		}
	}
	
	void OnGUI () 
	{
		if (!m_showDebugButtons) return;
		
		if (GUI.Button(new Rect(50, 100, 100, 30), "Reset Game"))
		{
			PlayerProfile.DeleteCurrentPlayer();
			PlayerProfile.SetValue("Start New Game Animation/Seen", true);
			PlayerProfile.Save();
		}
		if (GUI.Button(new Rect(50, 150, 100, 30), "Unlock All"))
		{
			PlayerProfile.SetValue("unlocked_all", true);
			PlayerProfile.SetValue("Start New Game Animation/Seen", true);
			PlayerProfile.SetValue("Furthest Level", 45);
			PlayerProfile.Save();
		}
		if (GUI.Button(new Rect(50, 200, 100, 30), "Add Eggs"))
		{
			// Reads the stored count with a default of 0, adds 100 and saves, so a profile without
			// eggs ends up with 100.
			int eggs = (int)PlayerProfile.GetValue("BugEggs", 0) + 100;
			PlayerProfile.SetValue("BugEggs", eggs);
			PlayerProfile.Save();
		}
		if (GUILayout.Button("Clear Achivements!"))
		{
			foreach (AchievementController.AchievementMapEntry entry in AchievementController.Instance.m_achievements)
	        {
	            var achID = entry.achievementIDiOS;
	
	            //Clear the Achievement
	            Steamworks.SteamInterface.Stats.ClearAchievement(achID);
	        }
		}
	}
}
