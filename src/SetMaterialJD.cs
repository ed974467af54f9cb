/*
 * Timeline event doing the same for a single float property. The first call before time fixes a
 * rate from the current value, later calls interpolate linearly, and once time is reached
 * floatValue is written.
 */
using UnityEngine;

[USequencerEvent("Material/Set Material")]
[USequencerFriendlyName("Set Material")]
public class SetMaterialJD : USEventBase {
	
	public Material material;
    public string materialSettingName = string.Empty;
	
	public float floatValue;
	
	public float time = 1.0f;
	
	float timer = 0.0f;
	
	float originalMaterialValue;
	float rate;
	
	private bool countingDownRateCheck = false;
	
	void Start(){
		// The event ends half a unit past time so that a final call can set the exact value.
		Duration = time + 0.5f;
	}
	
	public override void FireEvent()
	{	
		
		float currentValue = material.GetFloat( materialSettingName );
		
		if ( timer >= time ){
			material.SetFloat( materialSettingName, floatValue );
		}
		else{
			if (!countingDownRateCheck){
				// Example: going from 10 toward 0 over time 2 gives rate 5, so at time 0.5 the
				// property is 7.5.
				rate = ( currentValue - floatValue ) / time;
				originalMaterialValue = currentValue;
				countingDownRateCheck = true;
			}
			currentValue = originalMaterialValue - rate * timer;
			material.SetFloat( materialSettingName, currentValue );
		}
	}

	public override void ProcessEvent(float runningTime)
	{
		timer = runningTime;
		FireEvent();
	}
}
