/*
 * A point a Bezier curve passes through, with its two handles: the curve arrives from the left
 * handle and leaves towards the right one.
 */
using UnityEngine;

[AddComponentMenu("Path/Bezier Waypoint")]
public class BezierWaypoint : MonoBehaviour, IBezierWaypoint
{
	public BezierControlPoint m_leftPoint;
	public BezierControlPoint m_rightPoint;

	public IBezierControlPoint LeftPoint
	{
		get { return m_leftPoint; }
	}

	public IBezierControlPoint RightPoint
	{
		get { return m_rightPoint; }
	}

	public Vector3 CurrentPosition
	{
		get { return transform.position; }
	}
}
