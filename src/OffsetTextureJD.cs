/*
 * Timeline event that sets a fixed offset and scale on a material's _MainTex once when fired.
 */
using UnityEngine;

[USequencerEvent("Texture/Offset Texture")]
[USequencerFriendlyName("Set Texture Offset")]
public class OffsetTextureJD : USEventBase {
	
	public Material offsetMaterial;
	public float offsetX;
	public float offsetY;
	public float sizeX;
	public float sizeY;
	
	public override void FireEvent()
	{	
		Vector2 offset = new Vector2( offsetX, offsetY );
		Vector2 size = new Vector2( sizeX, sizeY );
		
		// Apply to material
		offsetMaterial.SetTextureOffset ("_MainTex", offset);
		// Scale is a fraction of the texture, so 0.5 shows half its width; left at 0, it collapses
		// to a single texel.
		offsetMaterial.SetTextureScale ("_MainTex", size);
	}

	public override void ProcessEvent(float deltaTime)
	{
		
	}
}
