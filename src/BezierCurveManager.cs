/*
 * A path made of cubic Bezier segments, one between each pair of neighbouring waypoints: a segment
 * runs from a waypoint through its right handle and the next waypoint's left handle to the next
 * waypoint. Time runs from 0 at the first waypoint to 1 at the last, each segment taking an equal
 * share. Distances are arc lengths, read from a table of the curve sampled at
 * m_samplesPerSegment points a segment, built when the curve is first used.
 */
using UnityEngine;

[AddComponentMenu("Path/Bezier Curve Manager")]
public class BezierCurveManager : MonoBehaviour, IBezierCurveManager
{
	public BezierWaypoint[] m_waypoints;
	public int m_samplesPerSegment = 50;

	private float[] m_sampleTimes;
	private float[] m_sampleDistances;

	public float CurveLength
	{
		get
		{
			BuildLengthTable();
			return m_sampleDistances[m_sampleDistances.Length - 1];
		}
	}

	public Vector3 GetPositionAtTime(float time)
	{
		int segmentCount = m_waypoints.Length - 1;
		float segmentTime = Mathf.Clamp01(time) * segmentCount;
		int segment = Mathf.Min((int)segmentTime, segmentCount - 1);

		IBezierWaypoint from = m_waypoints[segment];
		IBezierWaypoint to = m_waypoints[segment + 1];

		return GetBezierPoint(from.CurrentPosition, from.RightPoint.CurrentPosition, to.LeftPoint.CurrentPosition, to.CurrentPosition, segmentTime - segment);
	}

	/// <summary>
	/// The point distance further along the curve than the point at time; the ends of the curve
	/// hold the distances that go past them.
	/// </summary>
	public Vector3 GetPositionAtDistance(float distance, float time)
	{
		BuildLengthTable();

		float targetDistance = Mathf.Clamp(GetDistanceAtTime(time) + distance, 0f, CurveLength);

		int index = 1;
		while (index < m_sampleDistances.Length - 1 && m_sampleDistances[index] < targetDistance)
		{
			++index;
		}

		float startDistance = m_sampleDistances[index - 1];
		float sampleLength = m_sampleDistances[index] - startDistance;
		float fraction = sampleLength > 0f ? (targetDistance - startDistance) / sampleLength : 0f;

		return GetPositionAtTime(Mathf.Lerp(m_sampleTimes[index - 1], m_sampleTimes[index], fraction));
	}

	private float GetDistanceAtTime(float time)
	{
		float sampleTime = Mathf.Clamp01(time) * (m_sampleTimes.Length - 1);
		int index = Mathf.Min((int)sampleTime, m_sampleTimes.Length - 2);

		return Mathf.Lerp(m_sampleDistances[index], m_sampleDistances[index + 1], sampleTime - index);
	}

	private void BuildLengthTable()
	{
		if (m_sampleDistances != null)
		{
			return;
		}

		int sampleCount = (m_waypoints.Length - 1) * m_samplesPerSegment + 1;
		m_sampleTimes = new float[sampleCount];
		m_sampleDistances = new float[sampleCount];

		Vector3 lastPosition = GetPositionAtTime(0f);
		for (int i = 1; i < sampleCount; ++i)
		{
			m_sampleTimes[i] = (float)i / (sampleCount - 1);

			Vector3 position = GetPositionAtTime(m_sampleTimes[i]);
			m_sampleDistances[i] = m_sampleDistances[i - 1] + Vector3.Distance(lastPosition, position);
			lastPosition = position;
		}
	}

	private static Vector3 GetBezierPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		float u = 1f - t;

		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}
}
