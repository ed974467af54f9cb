/*
 * Starts playback of the assigned movie texture at start; the object must also carry an audio
 * source and listener.
 */
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
[RequireComponent(typeof (AudioListener))]
public class VideoTest : MonoBehaviour {
	public MovieTexture movTexture;
	
	void Start () 
	{
		movTexture.Play();
	}
}
