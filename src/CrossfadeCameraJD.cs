/*
 * Timeline event that, when fired, clones the fade panel once for each camera. The incoming
 * camera's copy is opaque and the outgoing camera's copy is transparent, and each copy is pinned
 * just in front of its camera. Nothing is animated afterward, because the process step is empty.
 */
using UnityEngine;

[USequencerEvent("Camera Effects/Crossfade")]
[USequencerFriendlyName("Camera Cross Fade")]
class CrossfadeCameraJD : USEventBase
{
	public GameObject fadePanel;
	public Camera fadeOutCamera;
	public Camera fadeInCamera;
	public float fadeTime = 2.5f;
	
	
	public override void FireEvent()
	{
		//background panel for previous camera
		GameObject fadeOutPanel = (GameObject)Instantiate(fadePanel, fadeOutCamera.transform.position, fadeOutCamera.transform.rotation);
		//background panel for current camera
		GameObject fadeInPanel = (GameObject)Instantiate(fadePanel, fadeInCamera.transform.position, fadeInCamera.transform.rotation);
		
		//grab sprite handles
		UISprite fadeOutPanelSprite = fadeOutPanel.GetComponent<UISprite>();
		UISprite fadeInPanelSprite = fadeInPanel.GetComponent<UISprite>();
		
		//depth the value in which the objects are drawn
		fadeInPanelSprite.depth = 10;
		// The incoming panel gets depth 10 and the outgoing panel depth 9, so NGUI sorts the
		// incoming one above.
		fadeOutPanelSprite.depth = 9;
		
		//alpha the transparency of each object
		fadeInPanelSprite.alpha = 1;
		fadeOutPanelSprite.alpha = 0;
		
		//send panel as a child of this camera (OUT)
		fadeOutPanel.transform.parent = fadeOutCamera.transform;
		//send panel as a child of this camera (IN)
		fadeInPanel.transform.parent = fadeInCamera.transform;
		
		//set the position of the panels distance from camera
		Vector3 position = fadeOutPanel.transform.localPosition;
		//moves the panel in front of the camera along the z axis
		position.z = position.z + 0.35f;
		// Each clone spawns at its camera's position, and reparenting keeps that world position,
		// so a local z near zero becomes 0.35 units in front of the camera.
		fadeOutPanel.transform.localPosition = position;
		
		Vector3 position2 = fadeInPanel.transform.localPosition;
		position2.z = position2.z + 0.35f;
		fadeInPanel.transform.localPosition = position2;
	}

	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
