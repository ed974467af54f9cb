/*
 * Unlocks the named achievement as soon as the object starts.
 */
using UnityEngine;

public class AwardAchievement : MonoBehaviour {
	public string m_achievementName;
	
	void Start()
	{		
		AchievementController.Instance.SetAchievement(m_achievementName);
	}
}
