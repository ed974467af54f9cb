/*
 * Secret crate that, on player contact, unlocks a weapon level or a suit from the
 * CollectibleUnlocks key lists. It then shows the item's localized name on the HUD label for two
 * seconds, counts the secret for the level and saves the profile. Start hides the crate when the
 * profile already marks its key as owned, so each crate is collected once per profile. The first
 * crate ever opened also spawns a one-time audio prefab.
 */
using UnityEngine;
using System.Collections;

public class UnlockableCrate : MonoBehaviour {
	
	public enum UnlockItemType
	{
		Swatter,
		Zapper,
		Suits
	};
	
	MultiStringArrayCollectible[] m_unlockList;
	public UnlockItemType m_unlockItemType;	
	public int m_unlockItemIndex = 0;
	public GameObject CrateMesh;	
	private UILabel m_equipmentText;
	private UILocalize m_localizeComponent;
	private GameObject GuzeAudio;
	private bool m_crateGuzeAudioPlayed = false;
	private GameLevelInfo.LevelStatistics levelStats;
	
	// Use this for initialization
	void Start () {
		
		m_unlockList = CollectibleUnlocks.Instance.m_multiString;

		
		// A key counts as owned if either the key itself or key + "Unlocked" is true. The weapon
		// path sets the first form and the suit path sets the second.
		if( 
			((bool)PlayerProfile.GetValue(m_unlockList[(int)m_unlockItemType][m_unlockItemIndex], false)) ||
			((bool)PlayerProfile.GetValue(m_unlockList[(int)m_unlockItemType][m_unlockItemIndex] + "Unlocked", false)) )
		{
			gameObject.SetActive (false);
		}
		
		m_equipmentText = GameManager.Instance.HUDManager.m_collectibleUnlockLabel;
		m_localizeComponent = m_equipmentText.GetComponent<UILocalize>();
		

	}
	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			switch(m_unlockItemType)
			{
			case UnlockItemType.Swatter:
				UnlockWeapon("SwatterUnlockLevel");
				break;
			case UnlockItemType.Zapper:
				UnlockWeapon("ZapperUnlockLevel");
				break;
			case UnlockItemType.Suits:
				PlayerProfile.SetValue(m_unlockList[(int)m_unlockItemType][m_unlockItemIndex] + "Unlocked", true);

				m_localizeComponent.key = m_unlockList[(int)m_unlockItemType][m_unlockItemIndex];
				
				// Counts owned suits across the whole Suits list for the achievement. With 3 of 12
				// owned, progress is reported as 25.
				int unlockedSuits = 0;
				MultiStringArrayCollectible collectibleArray = m_unlockList[(int)UnlockItemType.Suits];
				for(int i = 0; i < collectibleArray.Length; i++)
				{
					bool unlocked = ((bool)PlayerProfile.GetValue(collectibleArray[i], false)) ||
						((bool)PlayerProfile.GetValue(collectibleArray[i] + "Unlocked", false)) ;
					if(unlocked)
					{
						unlockedSuits++;
					}
				}
				
				float percentComplete = ((float)unlockedSuits / (float)collectibleArray.Length);
				AchievementController.Instance.ReportAchievementProgress("suits_you_sir", percentComplete*100f);
				break;
			}
			
			// The flag is stored before the prefab loads, so the crate audio plays at most once
			// per profile.
			m_crateGuzeAudioPlayed = (bool)PlayerProfile.GetValue("GuzeCrateAudioPlayed", false);

			
			if (m_crateGuzeAudioPlayed == false){
				 PlayerProfile.SetValue("GuzeCrateAudioPlayed", true);
				GameObject GuzeAudioPrefab = Resources.Load("Guze Audio Unlock Crate") as GameObject;
				GuzeAudio = (GameObject)Instantiate(GuzeAudioPrefab);	
				if(GuzeAudio != null)
				{
					GuzeAudio.SetActive(true);
				}				

			}
			
			GameManager.Instance.SecretsCount ++;
			
			
			// Turning the collider off stops a second trigger while the label fades.
			collider.enabled = false;
			
			levelStats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex(Application.loadedLevel);			
			int numSecrets = (int)PlayerProfile.GetValue(Application.loadedLevelName + "/Secrets", 0);
			
			// Clamps the saved secret count to the level's total. With m_secrets 3 and 3 already
			// saved, it stays 3.
			if(numSecrets + 1 > levelStats.m_secrets)
			{
				numSecrets = levelStats.m_secrets;
			}
			else
			{
				numSecrets += 1;
			}
			PlayerProfile.SetValue(Application.loadedLevelName + "/Secrets", numSecrets);
			
			
			PlayerProfile.Save();
			// Localizes after the key was set in the switch above, so the label shows this crate's
			// item.
			m_localizeComponent.Localize();
			TweenAlpha.Begin(m_equipmentText.gameObject, 0.25f, 1.0f);
			CrateMesh.SetActive (false);
			
			StartCoroutine(WaitToFade());
			GameManager.Instance.AudioManager.Play("Collect", "Crate", transform.position);
		}	
	}
	
	void UnlockWeapon(string unlockWeaponLevelKey)
	{
		bool wasUnlocked = (bool)PlayerProfile.GetValue(m_unlockList[(int)m_unlockItemType][m_unlockItemIndex], false);
		// An already-unlocked key changes nothing, and the label keeps its previous key.
		if(!wasUnlocked)
		{
			int weaponLevel = (int)PlayerProfile.GetValue(unlockWeaponLevelKey, 0);
			weaponLevel += 1;
			PlayerProfile.SetValue(unlockWeaponLevelKey, weaponLevel);
			PlayerProfile.SetValue(m_unlockList[(int)m_unlockItemType][m_unlockItemIndex], true);
			
			// The label shows the entry at the new weapon level, not the crate's own index. For
			// example, a crate at index 2 opened first brings the level from 0 to 1 and shows
			// entry 0.
			m_localizeComponent.key = m_unlockList[(int)m_unlockItemType][weaponLevel - 1];
		}
	}
	
	void OnDisable()
	{
	}
	
	/// <summary>
	/// Fades the label back out two seconds after it was shown.
	/// </summary>
	IEnumerator WaitToFade(){
		yield return new WaitForSeconds(2);
		TweenAlpha.Begin(m_equipmentText.gameObject, 0.25f, 0.0f);
	}
	
	
}
