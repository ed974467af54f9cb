/*
 * For the first five seconds, lowers the assigned sequence's playback rate by one for each second
 * of frame time.
 */
using UnityEngine;

public class AlterPlaybackForASequence : MonoBehaviour
{
	public USSequencer sequence;

	private float runningTime = 0;

	void Update() {

		runningTime += Time.deltaTime;
		
		if (!sequence || runningTime > 5)
			return;

		sequence.PlaybackRate -= Time.deltaTime * (1.0f/1.0f);
	} 

}
