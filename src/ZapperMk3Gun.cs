/*
 * The player's zapper. The controller tells it when aiming starts, which Mark is held, and when a
 * shot starts and ends. While a shot lasts, its beam runs from the gun along the way the gun points
 * for m_range; the first thing the beam meets on m_hitLayers (never the player's own layer) gets
 * TakeDamage once per shot, with the Zapper type of the held Mark and that Mark's damage from the
 * WeaponManager. In the animator's IK pass the gun is turned to point where the player faces.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZapperMk3Gun : MonoBehaviour
{
	public float m_range = 10.0f;
	public LayerMask m_hitLayers = -1;
	
	private Transform m_owner;
	private int m_hitMask;
	private int m_zapperLevel = 0;
	private bool m_aiming = false;
	private bool m_firing = false;
	private List<Collider> m_targetsZapped = new List<Collider>(10);
	
	// The 0-based Mark index, as PlayerInfo keeps it.
	public int ZapperLevel
	{
		set { m_zapperLevel = value; }
	}
	
	void Awake()
	{
		m_owner = transform.root;
		m_hitMask = m_hitLayers.value & ~(1 << m_owner.gameObject.layer);
	}
	
	public void OnBeginAim()
	{
		m_aiming = true;
	}
	
	public void OnBeginFire()
	{
		m_firing = true;
		m_targetsZapped.Clear();
	}
	
	public void OnEndFire()
	{
		m_firing = false;
		m_aiming = false;
	}
	
	public void ProcOnAnimatorIK()
	{
		if (m_aiming) {
			transform.rotation = Quaternion.LookRotation(m_owner.forward);
		}
	}
	
	void Update()
	{
		if (!m_firing) {
			return;
		}
		
		RaycastHit hit;
		if (!Physics.Raycast(transform.position, transform.forward, out hit, m_range, m_hitMask)) {
			return;
		}
		
		if (m_targetsZapped.Contains(hit.collider)) {
			return;
		}
		
		m_targetsZapped.Add(hit.collider);
		
		DamageInfo damageInfo = new DamageInfo();
		damageInfo.damageType = (DamageInfo.DamageType)((int)DamageInfo.DamageType.Zapper_MK1 + m_zapperLevel);
		damageInfo.damageAmount = WeaponManager.Instance.GetWeaponData(WeaponManager.WeaponType.Zapper, m_zapperLevel + 1).m_damage;
		damageInfo.attackingObject = m_owner.gameObject;
		
		hit.collider.gameObject.SendMessage("TakeDamage", damageInfo, SendMessageOptions.DontRequireReceiver);
	}
}
