/*
 * The in-game HUD, a child of GameManager's GUI. Its state picks which of the platformer, chase and
 * ship panels shows; it also shows the cutscene skip button, the fly boss's health and the whack
 * prompt of the chase, the distance to the fly, and the label that names a crate's unlock.
 */
using UnityEngine;

public class HUDManager : MonoBehaviour
{
	public enum HUDState
	{
		Platformer,
		Chase,
		None,
		Ship
	}

	public GameObject m_hud;
	public GameObject m_platformerHUD;
	public GameObject m_chaseHUD;
	public GameObject m_shipHUD;
	public GameObject m_cutsceneSkipButton;
	public UISlider m_flyBossHealthBar;
	public GameObject m_flyChaseWhack;
	public UILabel m_flyDistanceLabel;
	public UILabel m_collectibleUnlockLabel;

	private HUDState m_hudState = HUDState.None;

	public HUDState HudState
	{
		get { return m_hudState; }
	}

	public void SetHUDState( HUDState state )
	{
		m_hudState = state;
		NGUITools.SetActive( m_platformerHUD, state == HUDState.Platformer );
		NGUITools.SetActive( m_chaseHUD, state == HUDState.Chase );
		NGUITools.SetActive( m_shipHUD, state == HUDState.Ship );
	}

	public void EnableHUD( bool enable )
	{
		NGUITools.SetActive( m_hud, enable );
	}

	public void DisplayCutsceneSkip( bool display )
	{
		NGUITools.SetActive( m_cutsceneSkipButton, display );
	}

	public void UpdateFlyBossHealth( int current, int max )
	{
		m_flyBossHealthBar.sliderValue = (float)current / max;
	}

	public void FlyChaseWhack( bool show )
	{
		NGUITools.SetActive( m_flyChaseWhack, show );
	}

	public void UpdateFlyDistance( int distance )
	{
		m_flyDistanceLabel.text = distance.ToString();
	}
}
