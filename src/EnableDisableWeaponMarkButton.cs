/*
 * On the shop's Mark II and III buttons. A Mark above Mark I can be chosen only once a secret crate
 * has unlocked it: crates count the unlocked Marks of each weapon in the profile values
 * SwatterUnlockLevel and ZapperUnlockLevel. SwitchWeaponTypeButtons enables or disables the button
 * for the weapon now shown; the debug unlock-all flag unlocks every Mark.
 */
using UnityEngine;

public class EnableDisableWeaponMarkButton : MonoBehaviour
{
	public enum UnlockedItemsType
	{
		Swatter,
		Zapper
	}
	
	// The 0-based Mark index of this button: 1 for Mark II, 2 for Mark III.
	public int m_markLevel = 1;
	
	public void SwitchWeaponTypeButtons(UnlockedItemsType type)
	{
		string unlockLevelKey = (type == UnlockedItemsType.Swatter) ? "SwatterUnlockLevel" : "ZapperUnlockLevel";
		int unlockLevel = (int)PlayerProfile.GetValue(unlockLevelKey, 0);
		bool unlockedAll = (bool)PlayerProfile.GetValue("unlocked_all", false);
		
		DisabledButton.EnableDisableButton(GetComponent<UIImageButton>(), unlockedAll || unlockLevel >= m_markLevel);
	}
}
