/*
 * Copies ambientLightColor into the scene's ambient light every frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AmbientLightAdjuster : MonoBehaviour
{
	// Public Variables
	public Color ambientLightColor = Color.red;
		
	void Update(){
		
		RenderSettings.ambientLight = ambientLightColor;
		
	}    
}
