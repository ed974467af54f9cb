/*
 * Drives a slider and three heat indicators from the player's boost level. Each frame the slider
 * eases toward one minus the boost level. The indicator for the slider's current band is then
 * shown and the other two are hidden.
 */
using UnityEngine;

public class BoostUI : MonoBehaviour {

	private GameObject zakFlight;
	private PlayerFlyChaseController m_ChaseController;

	public GameObject lowHeatIndicator;
	public GameObject medHeatIndicator;
	public GameObject highHeatIndicator;


	void Start () {
		//Turn on low heat since boost level is start at 1
		NGUITools.SetActive(lowHeatIndicator, true);
		NGUITools.SetActive(medHeatIndicator, false);
		NGUITools.SetActive(highHeatIndicator, false);
	
		// Slider value 1 falls in the top band (above 0.66), which matches the low heat indicator
		// switched on above.
		this.GetComponent<UISlider>().sliderValue = 1;
	}
	
	void Update () {

		zakFlight = GameManager.Instance.PlayerObject;
		m_ChaseController = zakFlight.GetComponent<PlayerFlyChaseController>();

		if (m_ChaseController != null)
		{
			float targetValue = 1 - m_ChaseController.GetBoostLevel();
			
			float currentValue = this.GetComponent<UISlider>().sliderValue;
			// Mathf.Lerp with t = 2*deltaTime closes only part of the gap each frame: at 0.05 s
			// per frame, moving from 1 toward 0.4 gives 1 + (0.4 - 1) * 0.1 = 0.94.
			float result = this.GetComponent<UISlider>().sliderValue = Mathf.Lerp(currentValue, targetValue, 2*Time.deltaTime);
			
			// The bands are inverted against the slider: values up to 0.33 mean high heat, and
			// values above 0.66 mean low heat.
			if (result <= 0.33f)
			{
				NGUITools.SetActive(highHeatIndicator, true);
				NGUITools.SetActive(lowHeatIndicator, false);
				NGUITools.SetActive(medHeatIndicator, false);
			}
			if (result > 0.33f && result <= 0.66f)
			{
				NGUITools.SetActive(medHeatIndicator, true);
				NGUITools.SetActive(lowHeatIndicator, false);
				NGUITools.SetActive(highHeatIndicator, false);
			}
			if (result > 0.66f)
			{
				NGUITools.SetActive(lowHeatIndicator, true);
				NGUITools.SetActive(medHeatIndicator, false);
				NGUITools.SetActive(highHeatIndicator, false);
			}
		}
	}
}
