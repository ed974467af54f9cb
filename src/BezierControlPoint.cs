/*
 * A handle of a BezierWaypoint: the point the curve leaves towards (Right) or arrives from (Left).
 */
using UnityEngine;

[AddComponentMenu("Path/Bezier Control Point")]
public class BezierControlPoint : MonoBehaviour, IBezierControlPoint
{
	public BezierControlPointSide m_side = BezierControlPointSide.None;

	public BezierControlPointSide Side
	{
		get { return m_side; }
	}

	public Vector3 CurrentPosition
	{
		get { return transform.position; }
		set { transform.position = value; }
	}
}
