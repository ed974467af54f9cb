/*
 * Pulses blinkingObject's alpha between 1 and 0.45 with NGUI tweens. fadeValue acts as a
 * three-state switch: Update reads it to start the next tween, and the pauseFade coroutine writes
 * it back when the wait ends.
 */
using UnityEngine;
using System.Collections;

public class blinkIconOnOffJD : MonoBehaviour {
	public GameObject blinkingObject;
	public float faderTime = 0.25f;
	private int fadeValue = 1;
	private float alphaValue = 1;

	// Update is called once per frame
	void Update () {
		if(fadeValue == 0) {
			alphaValue = 1;
			TweenAlpha.Begin (blinkingObject, faderTime, alphaValue);
		StartCoroutine(pauseFade(1));
		}
		
		
		if(fadeValue == 1){
			alphaValue = .45f;
			TweenAlpha.Begin (blinkingObject, faderTime, alphaValue);
		StartCoroutine(pauseFade(0));
		}
		
	}
	
	IEnumerator pauseFade(int setValue){
		// Value 2 matches neither branch in Update, so no tween starts while waiting. After fading
		// up to full, the wait is half a second longer, so the icon holds bright longer than dim.
		fadeValue = 2;
		if(setValue == 1) {
			yield return new WaitForSeconds(faderTime + 0.5f);
    	} else {
			yield return new WaitForSeconds(faderTime);	
		}
			
		fadeValue = setValue;
	}
	
	void OnEnable()
	{
		fadeValue = 1;
	}
}
