/*
 * Defines a Bezier control point that has a side and a settable position.
 */
using UnityEngine;

public enum BezierControlPointSide
{
	None,
	Left,
	Right
}

public interface IBezierControlPoint  {
	
	BezierControlPointSide Side {get;}
	Vector3 CurrentPosition {get; set;}
}
