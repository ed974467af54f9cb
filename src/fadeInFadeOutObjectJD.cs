/*
 * Timeline event that tweens Panel's alpha over fadeTime: to 1 when fadeOut is set, otherwise to
 * fadeValue, which starts at 0.
 */
using UnityEngine;

[USequencerEvent("Object/FadeInFadeOut")]
[USequencerFriendlyName("Fade In Fade Out")]
public class fadeInFadeOutObjectJD : USEventBase {
	
	public GameObject Panel;
	
	
	float fadeValue;
	
	public bool fadeOut = false;
	
	public float fadeTime = 2.5f;
	
	
	public override void FireEvent()
	{	
		if(fadeOut){	
			fadeValue = 1;	
		}
		TweenAlpha.Begin ( Panel, fadeTime, fadeValue );
			
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
}
