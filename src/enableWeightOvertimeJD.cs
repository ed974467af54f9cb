/*
 * Timeline event that moves an Animator layer weight to layerWeight over time once fired and puts
 * the earlier weight back when stopped or undone. Both steps skip objects without an Animator and any
 * negative layerIndex, including the -1 default.
 */
using System.Collections;
using UnityEngine;

[USequencerEvent("Animation (Mecanim)/Animator/Set Layer Weight Overtime")]
public class enableWeightOvertimeJD : USEventBase {
	
	public float time = 1.0f;
	public float layerWeight = 1.0f;
	public bool reverse = false;
	
	float timeWeight = 0.0f;
	float prevLayerWeight = 0.0f;
	
	public int layerIndex = -1;
	
	public override void FireEvent()
	{
		Animator animator = AffectedObject.GetComponent< Animator >();
		if( !animator ) {
			return;
		}
		
		if( layerIndex < 0 ) {
			return;
		}
		
		// Saved so that UndoEvent, which StopEvent also calls, can restore the weight seen before
		// firing.
		prevLayerWeight = animator.GetLayerWeight( layerIndex );
		
		StartCoroutine(WeightTimer(time, animator));
	
	}
	
	
	public override void ProcessEvent( float runningTime )
	{
	}
		
	public override void StopEvent()
	{
		UndoEvent();
	}

	public override void UndoEvent()
	{
		Animator animator = AffectedObject.GetComponent< Animator >();
		if( !animator ) {
			return;
		}
		
		if( layerIndex < 0 ) {
			return;
		}
		
		StopAllCoroutines();
		animator.SetLayerWeight( layerIndex, prevLayerWeight );
	}
	
	private IEnumerator WeightTimer(float time, Animator animator){
	
		float rate = 1.0f / time;
		
		if (!reverse){
			timeWeight = 0;
			// Each pass steps by deltaTime over time and waits a frame, so the weight climbs a
			// whole unit per time seconds until it reaches layerWeight. With reverse set, it counts
			// down from 1 instead.
			while (timeWeight <= layerWeight){
			
				animator.SetLayerWeight(layerIndex, timeWeight);
				timeWeight += Time.deltaTime * rate;
				yield return null;
			}
			animator.SetLayerWeight(layerIndex, layerWeight);
			
		}else{
		
			timeWeight = 1;
			while (timeWeight >= layerWeight){
				animator.SetLayerWeight(layerIndex, timeWeight);
				timeWeight -= Time.deltaTime * rate;
				yield return null;
			}
			animator.SetLayerWeight(layerIndex, layerWeight);
		}
	}
}
