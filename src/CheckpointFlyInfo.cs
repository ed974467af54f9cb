/*
 * Where the flight-chase fly boss starts again when the player respawns at a checkpoint: a curve
 * and a distance along it.
 */
using UnityEngine;

[System.Serializable]
public class CheckpointFlyInfo
{
	public float RespawnDistance;
	public BezierCurveManager RespawnBezier;
}
