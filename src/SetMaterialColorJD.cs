/*
 * Timeline event that blends a named material color toward the set red, green, blue and alpha.
 * Each process call stores its time value and fires. While that value is below time, the color is
 * interpolated linearly using rates worked out on the first such call; once it reaches time, the
 * exact target color is written.
 */
using UnityEngine;

[USequencerEvent("Material/Set Material Color")]
[USequencerFriendlyName("Set Material Color")]
public class SetMaterialColorJD : USEventBase {
	
	public Material material;
    public string materialSettingName = string.Empty;
	
	public float red;
	public float green;
	public float blue;
    public float alpha;
	
	public float time = 1.0f;
	
	float timer = 0.0f;
	
	private bool countingDownRateCheck = false;
	
	private float[] finalMaterialColorValue = new float[4];
	private float[] originalMaterialValue = new float[4];
	private float[] rates = new float[4];
	
	void Start(){
		// Running the event a little past time lets one call land after the blend ends, and that
		// call writes the exact target.
		Duration = time + 0.1f;
		
		finalMaterialColorValue[0] = red;
		finalMaterialColorValue[1] = green;
		finalMaterialColorValue[2] = blue;
		finalMaterialColorValue[3] = alpha;
	}
	
	public override void FireEvent()
	{	
		float[] currentValue = new float[4];
		
		if ( timer >= time ){
			material.SetColor( materialSettingName, new Color( finalMaterialColorValue[0], finalMaterialColorValue[1], finalMaterialColorValue[2], finalMaterialColorValue[3] ) );
		}
		else{
			if (!countingDownRateCheck){
				Vector4 currentMaterialValue =  (Vector4)material.GetColor( materialSettingName );
				for (int i = 0; i < finalMaterialColorValue.Length;i++){
					currentValue[i] = currentMaterialValue[i];
				}
				for (int i = 0; i < finalMaterialColorValue.Length;i++){
					// This is the rate per unit of time. For example, red going from 1 to 0 over
					// time 2 gives a rate of 0.5, so at time 1 red reads 0.5.
					rates[i] = ( currentValue[i] - finalMaterialColorValue[i]) / time;
				}
				currentValue.CopyTo(originalMaterialValue, 0);
				countingDownRateCheck = true;
			}	
			
			for (int i = 0; i < finalMaterialColorValue.Length;i++){
				currentValue[i] = originalMaterialValue[i] - rates[i] * timer;
			}
			material.SetColor( materialSettingName, new Color( currentValue[0], currentValue[1], currentValue[2], currentValue[3] ));
		}
	}

	public override void ProcessEvent(float runningTime)
	{
		timer = runningTime;
		FireEvent();
	}
}
