// Stand-in for NGUI 2.x UISlicedSprite: a sprite drawn nine-sliced.
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}
