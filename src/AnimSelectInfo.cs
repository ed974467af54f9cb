/*
 * Pairs an animation clip with the integer weight that AnimationRandomizer uses when picking
 * clips.
 */
using UnityEngine;

[System.Serializable]
public class AnimSelectInfo
{
	public AnimationClip m_animClip;
	public int m_weight = 1;
}
