using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Type of animation direction.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,

		EnableThenPlay = 1,
	}

	/// <summary>
	/// Determine what will happen to the game object when animation completes playing.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,

		DoNotDisable = 0,

		DisableAfterForward = 1,
	}
}
