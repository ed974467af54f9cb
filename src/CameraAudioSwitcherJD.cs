/*
 * Timeline event that, when fired, sets the AudioListener on the given camera to OnOff; a camera
 * without a listener is left untouched.
 */
using UnityEngine;


[USequencerEvent("Camera Effects/audioListenerOnOff")]
[USequencerFriendlyName("Audio Listener On Off")]
public class CameraAudioSwitcherJD : USEventBase {
	
	public Camera m_cameraToSwitchOff;
	public bool OnOff;
	
	public override void FireEvent()
	{
		AudioListener listener = m_cameraToSwitchOff.GetComponent<AudioListener>();
		if (listener){
			listener.enabled = OnOff;
		}
	}

	public override void ProcessEvent(float deltaTime)
	{
	}
	
}
