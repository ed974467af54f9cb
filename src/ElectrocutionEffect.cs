/*
 * Adds a zap overlay material to every child renderer when zapper damage arrives and keeps it lit
 * for two seconds. After a zapper death it swaps in a burn material that dissolves the object
 * away. OnDamageTaken and OnDead are message handlers. OnBeginZap and OnEndZap can also be called
 * directly; when m_automaticOnDamage is off, Update never ends a zap on its own. Every material
 * array built here is kept in m_materials so later calls and OnDestroy can reach it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElectrocutionEffect : MonoBehaviour 
{
	[SerializeField]
	private Material m_zapMaterial;
	[SerializeField]
	private Material m_burnMaterial;
	
	private bool m_materialCreated = false;
	private bool m_dead = false;
	
	public bool m_automaticOnDamage = true;
	private float m_secondsOfElectroShock = 2.0f;
	
	/// <summary>
	/// Each entry is one renderer's full material array. Zap arrays end with the zap instance; burn
	/// arrays start with the burn instance.
	/// </summary>
	private List<Material[]> m_materials = new List<Material[]>();
	
	private static float TIME_TO_FADE = 3.0f;
	private float m_timeUntilBurnFade = 3.0f;
	private float m_timeOfElectroShock = -1.0f;
	
	void OnDamageTaken(DamageInfo damageInfo)
	{
		if(!m_automaticOnDamage)
			return;
		
		bool isZapperDamage = DamageInfo.DamageIsZapper(damageInfo.damageType);
		
		if(isZapperDamage)
		{
			OnBeginZap();
		}
	}
	
	public bool IsBeingZapped()
	{
		// Positive while the countdown runs; OnEndZap sets it to -1.
		return m_timeOfElectroShock > 0.0f;
	}
	
	public void OnBeginZap()
	{
		if(!m_materialCreated)
		{	
			// Runs only on the first zap and adds one extra material slot per renderer, each with
			// its own zap instance.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				Material[] currentMaterials = renderer.materials;
				Material[] tempMaterials = new Material[currentMaterials.Length + 1];
				currentMaterials.CopyTo(tempMaterials, 0);
				// Cloned so strength can change per object without touching the m_zapMaterial
				// asset.
				tempMaterials[tempMaterials.Length - 1] = (Material)Object.Instantiate(m_zapMaterial);
				renderer.materials = tempMaterials;
				tempMaterials[tempMaterials.Length - 1].SetFloat("_Strength", 1.0f);
				
				m_materials.Add(tempMaterials);
			}
			m_materialCreated = true;
		}
		else
		{
			foreach(Material[] materials in m_materials)
			{
				materials[materials.Length - 1].SetFloat("_Strength", 1.0f);
			}
		}
		
		// A new zap during an active one resets the countdown to the full two seconds.
		m_timeOfElectroShock = m_secondsOfElectroShock;
	}
	
	public void OnEndZap()
	{
		if(m_materialCreated)
		{
			foreach(Material[] materials in m_materials)
			{
				materials[materials.Length - 1].SetFloat("_Strength", 0.0f);
			}
		}
		
		m_timeOfElectroShock = -1.0f;
	}
	
	void OnDestroy()
	{
		// Destroys every material in each stored array, not just the added zap and burn instances.
		foreach(Material[] materials in m_materials)
		{
			foreach(Material material in materials)
				Object.DestroyImmediate(material);
		}
	}
	
	void OnDead(DamageInfo damageInfo)
	{
		m_dead = true;
		
		bool isZapperDamage = DamageInfo.DamageIsZapper(damageInfo.damageType);
		
		if(isZapperDamage)
		{
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			
			foreach(Renderer renderer in renderers)
			{
				if(m_burnMaterial != null)
				{
					Material[] currentMaterials = renderer.materials;
				
					// The burn instance replaces slot 0, which is the slot Update reads
					// _SliceAmount from.
					currentMaterials[0] = (Material)Object.Instantiate(m_burnMaterial);
					
					renderer.materials = currentMaterials;
				
					m_materials.Add(currentMaterials);
				}
			}
		}
	}
		
	void Update()
	{	
		if(m_automaticOnDamage && m_timeOfElectroShock > 0.0f)
		{
			m_timeOfElectroShock -= Time.deltaTime;
			
			if(m_timeOfElectroShock <= 0.0f)
			{
				OnEndZap();
			}
		}
		
		if(!m_dead)
			return;
		
		// Fading starts only after m_timeUntilBurnFade, three seconds, has run out after death.
		m_timeUntilBurnFade -= Time.deltaTime;
		
		if(m_timeUntilBurnFade > 0.0f)
			return;
		
		// With TIME_TO_FADE at 3, the slice rises by one third per second, so from 0 it passes 1
		// after about three seconds of fading.
		float amountToFadePerSecond = 1.0f / TIME_TO_FADE * Time.deltaTime;
		foreach(Material[] materialArray in m_materials)
		{
			// Arrays whose first material lacks _SliceAmount are skipped, such as zap arrays.
			if(false == materialArray[0].HasProperty("_SliceAmount"))
				continue;
			float currentValue = materialArray[0].GetFloat("_SliceAmount");
			currentValue += amountToFadePerSecond;
			if(currentValue > 1.0f)
			{
				// As soon as any burn material passes 1, the whole object is destroyed.
				Object.DestroyObject(this.gameObject);
			}
			materialArray[0].SetFloat("_SliceAmount", currentValue);
		}
	}
}
