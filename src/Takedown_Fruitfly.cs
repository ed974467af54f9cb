	/*
	 * Runs a fixed timeline of shader values on the assigned materials, timed from when this
	 * script starts updating. The bug's dissolve begins at 8.2 seconds and its lightning at 8.25,
	 * Zak's lightning at 16.3 and Zak's dissolve at 17.
	 */
	using UnityEngine;

public class Takedown_Fruitfly : MonoBehaviour {
	
	 public Material ZakLightningField;
     public Material BugLightningField;
	 
	 public Material FruitFly_Dissolve;
	 public Material ZakGear_Dissolve;
	 public Material ZakBody_Dissolve;
	 public Material Zak_ZapOTunnel_Dissolve;
	 public Material Bug_ZapOTunnel_Dissolve;
	
	 private float Timer = 0;
	
	void Update(){
		
		Timer += Time.deltaTime;
		
		// Each frame first resets every value to zero, then the checks below raise them, so a
		// value holds only once its threshold is passed.
		BugLightningField.SetFloat ("_Strength", 0);
        ZakLightningField.SetFloat ("_Strength", 0);
		
		FruitFly_Dissolve.SetFloat("_SliceAmount", 0);
		ZakBody_Dissolve.SetFloat("_SliceAmount", 0);
		ZakGear_Dissolve.SetFloat("_SliceAmount", 0);
		Zak_ZapOTunnel_Dissolve.SetFloat("_SliceAmount", 0);
		Bug_ZapOTunnel_Dissolve.SetFloat("_SliceAmount", 0);
		if(Timer >= 8.25f){
			BugLightningField.SetFloat ("_Strength", 2.5f);
		}
		
		if(Timer >= 8.2f){
			// Slice grows by 0.3 per second, so at Timer 10.2 it is 0.6.
			FruitFly_Dissolve.SetFloat("_SliceAmount", ((Timer-8.2f)*0.3f));
			Bug_ZapOTunnel_Dissolve.SetFloat("_SliceAmount", ((Timer-8.2f)*0.3f));
		}
		
		if (Timer >= 16.3f){
			ZakLightningField.SetFloat ("_Strength", 3);
		}
		
		if (Timer >= 16.3f){
			// This overrides the 3 set just above. At Timer 16.3 the strength is 3.26, and it
			// keeps rising with time.
			ZakLightningField.SetFloat ("_Strength",  (Timer/5));
		}
		
		if(Timer >= 17f){
			// Slice grows by 0.7 per second and reaches 1 at about Timer 18.43.
			ZakBody_Dissolve.SetFloat("_SliceAmount", ((Timer-17)*0.7f));
			ZakGear_Dissolve.SetFloat("_SliceAmount", ((Timer-17)*0.7f));
			Zak_ZapOTunnel_Dissolve.SetFloat("_SliceAmount", ((Timer-17)*0.7f));
		}
	}
}
