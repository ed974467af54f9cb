using UnityEngine;

/// <summary>
/// Sliced sprite is capable of filling, slicing, and tiling the texture.
/// </summary>

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// Sliced sprite's type.
	/// </summary>

	public override Type type { get { return Type.Tiled; } }
}
