/*
 * A trigger that kills what touches it: the Kill message with m_damageType goes to every object
 * entering it; objects without Health ignore it.
 */
using UnityEngine;

public class DieOnTouchTrigger : MonoBehaviour
{
	public DamageInfo.DamageType m_damageType = DamageInfo.DamageType.None;
	
	void OnTriggerEnter(Collider other)
	{
		other.gameObject.SendMessage("Kill", m_damageType, SendMessageOptions.DontRequireReceiver);
	}
}
