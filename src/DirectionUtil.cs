/*
 * Facing in the side-scrolling plane. An object faces RIGHT when its forward vector points along +x
 * and LEFT otherwise; the matching rotations turn about Y to 90 (right) and 270 (left) degrees.
 */
using UnityEngine;

public static class DirectionUtil
{
	public enum DIRECTION
	{
		LEFT,
		RIGHT,
		NONE
	}
	
	public static DIRECTION DetectDirection(GameObject gameObject)
	{
		return gameObject.transform.forward.x > 0.0f ? DIRECTION.RIGHT : DIRECTION.LEFT;
	}
	
	public static DIRECTION ReverseDirection(DIRECTION direction)
	{
		switch(direction)
		{
		case DIRECTION.LEFT:
			return DIRECTION.RIGHT;
		case DIRECTION.RIGHT:
			return DIRECTION.LEFT;
		}
		
		return DIRECTION.NONE;
	}
	
	public static Quaternion GetDirectionRotation(DIRECTION direction)
	{
		switch(direction)
		{
		case DIRECTION.LEFT:
			return Quaternion.Euler(0.0f, 270.0f, 0.0f);
		case DIRECTION.RIGHT:
			return Quaternion.Euler(0.0f, 90.0f, 0.0f);
		}
		
		return Quaternion.identity;
	}
}
