/*
 * Fills a slider with collected biomass as a fraction of the level's golden larvae biomass total.
 * Once the bar is full, it plays a sound once and pulses the bar between white and m_tintColour.
 * Level data is fetched only when the level index changes. ForceBioMassData replaces both the
 * level and the biomass figure.
 */
using UnityEngine;

public class GUIBioBarJD : MonoBehaviour {

	public string m_audioCategory = "Collect";
	public string m_audioEffect = "FullBiomass";
	public bool m_useLastLoadedLevel = false;

	public Color m_tintColour = Color.green;
	public float m_tintSpeed = 1.0f;

	private bool m_hasPlayedAudio = false;

	private float m_timer = 0;

	private UISlider m_slider;

	private UISprite m_bar;

	void Start()
	{
		m_slider = gameObject.GetComponent<UISlider>();
		m_bar = m_slider.foreground.GetComponent<UISprite>();
	}

	private float m_levelTotal = 1; // just so it doenst break
	private int m_cachedLevelIndex = -1;

	private float m_direction = 1;

	public void ForceBioMassData(int levelIndex, float biomass)
	{
		m_overrideLevelIndex = levelIndex;
		m_biomassOverride = biomass;
	}

	private int m_overrideLevelIndex = -1;
	private float m_biomassOverride = 0;

	// Update is called once per frame.
	void Update () 
	{
		// m_useLastLoadedLevel takes precedence over both the override and the loaded scene index.
		int levelIndex = m_overrideLevelIndex != -1 ? m_overrideLevelIndex : Application.loadedLevel;

		if(m_useLastLoadedLevel)
		{
			levelIndex = GameManager.Instance.LevelIndex;
		}

		if(m_cachedLevelIndex != levelIndex)
		{
			GameLevelInfo.LevelStatistics levelStats = GameLevelInfo.Instance.GetLevelStatisticsByLevelIndex(levelIndex);
			
			// With no statistics the cache is not updated, so the lookup is retried next frame and
			// nothing else runs.
			if(levelStats != null)
			{
				m_levelTotal = levelStats.m_goldenLarvaeBiomass;
				m_cachedLevelIndex = levelIndex;

				m_hasPlayedAudio = false;
				m_timer = 0;
				m_direction = 1;

				m_bar.color = Color.white; // just in case, we hide the sprite when we flash it
			}
			else
			{
				return; // no point, we have no data!
			}
		}

		// A zero total would mean dividing by zero, so in that case the bar is left untouched.
		if(m_levelTotal != 0)
		{
			float total = GameManager.Instance.TotalBiomassCount;

			if(m_overrideLevelIndex != -1)
			{
				total = m_biomassOverride;
			}

			float percent = total / m_levelTotal;
			
			m_slider.sliderValue = percent;

			// Ratios within 0.001 of full count as full.
			if(percent >= 0.999f)
			{
				if(m_hasPlayedAudio == false)
				{
					m_hasPlayedAudio = true;

					if(m_audioCategory != string.Empty && m_audioEffect != string.Empty)
					{
						GameManager.Instance.AudioManager.Play(m_audioCategory, m_audioEffect, Vector3.zero);
					}
				}
			}
			else
			{
				// Dropping below full re-arms the sound for the next time the bar fills.
				m_hasPlayedAudio = false; // reset
			}

			if(m_hasPlayedAudio)
			{
				// m_timer bounces between 0 and 1. With m_tintSpeed 1, the colour goes from white
				// to tint in one second and back in the next.
				m_timer += Time.deltaTime * m_tintSpeed * m_direction;

				if(m_timer > 1)
				{
					m_timer = 1;
					m_direction = -1;
				}
				else if(m_timer < 0)
				{
					m_timer = 0;
					m_direction = 1;
				}

				m_bar.color = Color.Lerp(Color.white, m_tintColour, m_timer);
			}
		}
	}
}
