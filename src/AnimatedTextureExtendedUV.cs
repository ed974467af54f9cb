/*
 * Plays a sprite-sheet animation by moving and scaling the material's main texture every frame,
 * choosing the cell from elapsed time.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour {

    public int rowNumber;
    public int colNumber;
    public int colCount = 4;
    public int rowCount = 4;
    public int totalCells = 4;
    public int  fps = 10;

    private Vector2 offset;

    void Update()
    {
        SetSpriteAnimation(colCount, rowCount, rowNumber, colNumber, totalCells, fps);
    }

    void SetSpriteAnimation(int colCount, int rowCount, int rowNumber, int colNumber, int totalCells, int fps)
    {

        // At fps 10 and Time.time 2.35, the index is 23; 23 % totalCells (4) gives cell 3.
        // totalCells and colCount must be non-zero.
        int index = (int)(Time.time * fps);

        index = index % totalCells;

        float sizeX = 1.0f / colCount;
        float sizeY = 1.0f / rowCount;

        Vector2 size = new Vector2(sizeX, sizeY);

        int u = index % colCount;
        int v = index / colCount;

        float offsetX = (u + colNumber) * size.x;
        // With colCount 4, cell 3 is column 3 of row 0. Rows are counted down from the top, so row
        // 0 gets an offset of 1 - sizeY, and colNumber and rowNumber shift the starting cell.
        float offsetY = (1.0f - size.y) - (v + rowNumber) * size.y;

        Vector2 offset = new Vector2(offsetX, offsetY);

        renderer.material.SetTextureOffset("_MainTex", offset);
        renderer.material.SetTextureScale("_MainTex", size);
    }
}
