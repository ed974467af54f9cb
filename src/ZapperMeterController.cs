/*
 * The zapper's charge on the HUD. Each shot spends one zap; when none is left the player cannot
 * fire until the meter is refilled (a battery pickup, or a revive).
 */
using UnityEngine;

public class ZapperMeterController : MonoBehaviour
{
	public int m_maxZaps = 5;
	public UISlider m_meter;

	private int m_zapsLeft;

	void Awake()
	{
		m_zapsLeft = m_maxZaps;
	}

	public void Zap()
	{
		if( m_zapsLeft > 0 )
		{
			m_zapsLeft--;
		}
		UpdateMeter();
	}

	public void refillZapperCompletely()
	{
		m_zapsLeft = m_maxZaps;
		UpdateMeter();
	}

	void UpdateMeter()
	{
		m_meter.sliderValue = (float)m_zapsLeft / m_maxZaps;

		GameObject player = GameManager.Instance.PlayerObject;
		PlayerPlatformerController controller = player != null ? player.GetComponent<PlayerPlatformerController>() : null;
		if( controller != null )
		{
			controller.m_EnableFiring = m_zapsLeft > 0;
		}
	}
}
