/*
 * Timeline event that tweens the alpha of the active object named CameraFadeJD over fadeTime: to 1
 * when fadeOut is set, otherwise to fadeValue, which starts at 0.
 */
using UnityEngine;

[USequencerEvent("Camera Effects/FadeInFadeOut")]
[USequencerFriendlyName("Fade In Fade Out")]
public class fadeInFadeOutCameraJD : USEventBase
{
	float fadeValue;
	
	public bool fadeOut = false;
	
	public float fadeTime = 2.5f;
	
	
	public override void FireEvent()
	{
		GameObject fadePanel = GameObject.Find("CameraFadeJD");
		if(fadePanel != null){
			if(fadeOut){	
				fadeValue = 1;	
			}
			TweenAlpha.Begin ( fadePanel, fadeTime, fadeValue );
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
