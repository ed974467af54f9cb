// Stand-in for uSequencer's SequenceTrigger: plays its sequence when the player enters this trigger.
using UnityEngine;

public class SequenceTrigger : MonoBehaviour
{
	public USSequencer sequence;

	void OnTriggerEnter(Collider other)
	{
		if (sequence == null || !other.CompareTag("Player")) return;
		if (!sequence.IsPlaying) sequence.Play();
	}
}
