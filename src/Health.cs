/*
 * Hit points of the player, an enemy or anything else that can be hurt. TakeDamage (a call or the
 * message) is refused while dead, invincible, with damage disabled or for a type outside
 * m_allowDamageTypes (an empty list allows every type). Otherwise OnAboutToTakeDamage goes to the
 * object first with allowDamage set; a receiver may clear it or change damageAmount. Then the hit
 * points drop, OnDamageTaken follows, and OnDead when none are left. The receivers get a copy of
 * the info, so the attacker's own DamageInfo stays as it was set. The Kill message ends life at
 * once with the given type unless the object is invincible or instant death is disabled; Revive
 * refills the hit points.
 */
using UnityEngine;

public class Health : MonoBehaviour
{
	public int m_maxHealth = 1;
	public bool m_invincible = false;
	public bool m_enableDamage = true;
	public bool m_enableInstantDeath = true;
	public DamageInfo.DamageType[] m_allowDamageTypes = new DamageInfo.DamageType[0];
	
	private int m_health;
	
	public int HealthValue
	{
		get { return m_health; }
	}
	
	// Setting the maximum also refills the hit points to it.
	public int MaxHealth
	{
		get { return m_maxHealth; }
		set
		{
			m_maxHealth = value;
			m_health = value;
		}
	}
	
	public bool IsAlive
	{
		get { return m_health > 0; }
	}
	
	void Awake()
	{
		m_health = m_maxHealth;
	}
	
	public void TakeDamage(DamageInfo damageInfo)
	{
		if(!IsAlive || m_invincible || !m_enableDamage || !IsDamageTypeAllowed(damageInfo.damageType))
		{
			return;
		}
		
		DamageInfo info = new DamageInfo();
		info.damageType = damageInfo.damageType;
		info.damageAmount = damageInfo.damageAmount;
		info.pushForce = damageInfo.pushForce;
		info.attackingObject = damageInfo.attackingObject;
		info.allowDamage = true;
		
		SendMessage("OnAboutToTakeDamage", info, SendMessageOptions.DontRequireReceiver);
		
		if(!info.allowDamage)
		{
			return;
		}
		
		m_health = Mathf.Max(m_health - info.damageAmount, 0);
		
		SendMessage("OnDamageTaken", info, SendMessageOptions.DontRequireReceiver);
		
		if(m_health <= 0)
		{
			SendMessage("OnDead", info, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void Kill(DamageInfo.DamageType damageType)
	{
		if(!IsAlive || m_invincible || !m_enableInstantDeath)
		{
			return;
		}
		
		DamageInfo info = new DamageInfo();
		info.damageType = damageType;
		info.damageAmount = m_health;
		
		m_health = 0;
		
		SendMessage("OnDead", info, SendMessageOptions.DontRequireReceiver);
	}
	
	void Revive()
	{
		m_health = m_maxHealth;
	}
	
	bool IsDamageTypeAllowed(DamageInfo.DamageType damageType)
	{
		if(m_allowDamageTypes == null || m_allowDamageTypes.Length == 0)
		{
			return true;
		}
		
		foreach(DamageInfo.DamageType allowedType in m_allowDamageTypes)
		{
			if(allowedType == damageType)
			{
				return true;
			}
		}
		
		return false;
	}
}
