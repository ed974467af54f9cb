/*
 * Jetpack flames of a character. The short burst is lit for a double jump and put out when the
 * character falls again; the steady main flame burns through the hovering idle. Each flame is a
 * set of effect objects shown and hidden together.
 */
using UnityEngine;

public class JetPackOnOff : MonoBehaviour
{
	public GameObject[] m_jetpackEffects;
	public GameObject[] m_mainConstantEffects;
	
	public void StartJetpack()
	{
		SetEffectsActive(m_jetpackEffects, true);
	}
	
	public void StopJetpack()
	{
		SetEffectsActive(m_jetpackEffects, false);
	}
	
	public void StartMainConstantJetpack()
	{
		SetEffectsActive(m_mainConstantEffects, true);
	}
	
	public void StopMainConstantJetpack()
	{
		SetEffectsActive(m_mainConstantEffects, false);
	}
	
	private void SetEffectsActive(GameObject[] effects, bool active)
	{
		foreach (GameObject effect in effects) {
			effect.SetActive(active);
		}
	}
}
