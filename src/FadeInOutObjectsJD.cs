/*
 * Timeline event that starts an NGUI alpha tween to fadeValue over fadeTime on each child of
 * parentObject; the loop visits direct children only.
 */
using UnityEngine;

[USequencerEvent("Object/FadeInFadeOutObjects")]
[USequencerFriendlyName("Fade In Fade Out Objects")]
public class FadeInOutObjectsJD : USEventBase {
	
	public GameObject parentObject;
	public float fadeValue;
	public float fadeTime = 1.0f;
	
	public override void FireEvent()
	{	
		//fades every child object
		for (int i = 0; i < parentObject.transform.childCount; i++){
			Transform childTransform = parentObject.transform.GetChild(i);
			TweenAlpha.Begin ( childTransform.gameObject, fadeTime, fadeValue );
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
}
