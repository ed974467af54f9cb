/*
 * Sends TakeDamage with a preset DamageInfo to whatever lands on this platform, limited to one tag
 * when m_tagToDamage is set.
 */
using UnityEngine;

public class DamagePlatform : MonoBehaviour
{
    public DamageInfo m_damageInfo;
    public string m_tagToDamage;

    // Use this for initialization
    void Start()
    {
        // Marks this platform as the attacker before any landing.
        m_damageInfo.attackingObject = gameObject;
    }

    void ObjectHasLanded(LandedParams landedInfo)
    {
        // A null or empty tag damages every lander.
        bool bDoDamage = (m_tagToDamage == null || m_tagToDamage == string.Empty || m_tagToDamage == landedInfo.gameObject.tag);

        if (bDoDamage)
        {
            landedInfo.gameObject.SendMessage("TakeDamage", m_damageInfo, SendMessageOptions.DontRequireReceiver);
        }
    }
}
