/*
 * Timeline event that jumps a chosen sequence to the given running time when fired, and does
 * nothing if no sequence is assigned.
 */
using UnityEngine;

[USequencerEvent("Sequence/Set Sequence Time")]
[USequencerFriendlyName("Set uSequence Time")]
public class SetSequenceTimeJD : USEventBase {
	
	public USSequencer sequence;
	public float time = 1.0f;
	
	public override void FireEvent()
	{	
		if( sequence )
		{
			sequence.RunningTime = time;
		}
	}
	
	public override void ProcessEvent(float deltaTime)
	{
	}
	
}
