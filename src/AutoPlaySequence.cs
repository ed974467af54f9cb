/*
 * Plays the assigned sequence once, after delay seconds of frame time, and calls
 * GameManager.Instance.BeginGuzeAudio for it when dimMusic is set.
 */
using UnityEngine;

public class AutoPlaySequence : MonoBehaviour
{
	public USSequencer sequence;
	public float delay = 1.0f;
	private float currentTime;
	private bool hasPlayed;
	public bool dimMusic;

    // Use this for initialization
	void Start ()
	{
	    if (!sequence)
	        return;
	}
	
	// Update is called once per frame
	private void Update () {
	    if (hasPlayed) return;
	    currentTime += Time.deltaTime;
	    // Time keeps adding up while no sequence is assigned, so a sequence set later plays at
	    // once if delay has already passed.
	    if (currentTime >= delay && sequence)
	    {
	        sequence.Play();
	        hasPlayed = true;
            if (dimMusic)
				GameManager.Instance.BeginGuzeAudio(sequence, false);
	    }
	}
    
}
