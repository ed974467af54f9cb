/*
 * A pair of floats set in the inspector: the low and high ends of a range.
 */
using UnityEngine;

[System.Serializable]
public struct RangeFloat
{
	public float min;
	public float max;
}
