/*
 * On click, switches the weapon upgrade screen to this button's weapon type.
 */
using UnityEngine;

public class WeaponButton : MonoBehaviour
{
    public WeaponUIManager m_weaponUIManager;
    public WeaponManager.WeaponType m_weaponType;

    void OnClick()
    {
        m_weaponUIManager.DisplayWeaponType = m_weaponType;
    }
}
