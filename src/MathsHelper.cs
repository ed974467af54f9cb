/*
 * Small maths helpers.
 */
using UnityEngine;

public static class MathsHelper
{
	/// <summary>
	/// Maps value linearly from the range inMin..inMax onto outMin..outMax: inMin gives outMin and
	/// inMax gives outMax; values outside the range carry on along the same line.
	/// </summary>
	public static float Map(float value, float inMin, float inMax, float outMin, float outMax)
	{
		return outMin + (value - inMin) * (outMax - outMin) / (inMax - inMin);
	}
}
