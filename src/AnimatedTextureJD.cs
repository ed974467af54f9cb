/*
 * Timeline event that steps a material's main texture through the cells of a sprite sheet. Each
 * process call passes its time value to SetSpriteAnimation, which picks a cell from it and writes
 * that cell's offset and scale to _MainTex.
 */
using UnityEngine;


[USequencerEvent("Texture/Animate Texture")]
[USequencerFriendlyName("Animate Texture")]
public class AnimatedTextureJD : USEventBase {
	public Material animatedMaterial;
	
	public int colCount=4;
	public int rowCount=4;
	public int rowNumber=0; //Zero Indexed
	public int colNumber=0; //Zero Indexed
	public int totalCells=4; //Should match col*rows!
	public int fps=1;
	float timer = 0f;
	
	public override void FireEvent()
	{	
		SetSpriteAnimation( colCount, rowCount, rowNumber, colNumber, totalCells, fps, timer );
	}

	public override void ProcessEvent(float runningTime)
	{
		// The value passed in is stored and used as the elapsed time, so the chosen cell depends
		// on that value alone.
		timer = runningTime;
		FireEvent();
	}
	
	// uSequencer Input **********
	void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps, float timer){
		
		// Calculate index
		int index = (int)(timer * fps);
		// Repeat when exhausting all cells
		index = index % totalCells;
	
		// Size of every cell
		float sizeX = 1.0f / colCount;
		float sizeY = 1.0f / rowCount;
		var size = new Vector2(sizeX,sizeY);
		//split into horizontal and vertical index
		var uIndex = index % colCount;
		var vIndex = index / colCount;

		// build offset
		// v coordinate is the bottom of the image in opengl so we need to invert.
		float offsetX = (uIndex+colNumber)*size.x;
		// Example with a 4x4 grid, fps 1, totalCells 4 and time 5.3: index 5 wraps to 1, giving
		// uIndex 1, vIndex 0 and offset (0.25, 0.75). rowNumber and colNumber shift the starting
		// cell.
		float offsetY = (1.0f - size.y) - (vIndex + rowNumber)*size.y;
		var offset = new Vector2(offsetX,offsetY);

		// Apply to material
		animatedMaterial.SetTextureOffset ("_MainTex", offset);
		animatedMaterial.SetTextureScale ("_MainTex", size);
	}
}
