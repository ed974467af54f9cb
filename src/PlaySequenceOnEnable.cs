/*
 * Plays the assigned sequence the first time this component is enabled with one set; later enables
 * do nothing.
 */
using UnityEngine;

public class PlaySequenceOnEnable : MonoBehaviour
{
	public USSequencer sequence;
	private bool hasPlayed;
	
    // Use this for initialization
	void Start ()
	{
	    if (!sequence)
	        return;
	}
	
	void OnEnable ()
	{
	    if (hasPlayed) return;
	    if (sequence)
	    {
	        sequence.Play();
	        hasPlayed = true;
	    }
	}
    
}
