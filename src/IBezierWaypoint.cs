/*
 * Exposes a waypoint's position and its left and right control points, all read-only.
 */
using UnityEngine;

public interface IBezierWaypoint  {
	IBezierControlPoint LeftPoint { get; }
	IBezierControlPoint RightPoint { get; }
	Vector3 CurrentPosition { get; }
}
