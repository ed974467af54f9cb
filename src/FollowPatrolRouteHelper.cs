/*
 * Walks a PatrolRoute for its owner. The helper keeps the point being headed for (next) and the
 * one last left (previous); a new helper heads for the route's first point. Moving on from the last
 * point wraps round to the first.
 */
using UnityEngine;

public class FollowPatrolRouteHelper
{
	private PatrolRoute m_route;
	private int m_nextIndex;
	private int m_previousIndex;

	public FollowPatrolRouteHelper(PatrolRoute route)
	{
		m_route = route;
		m_nextIndex = 0;
		m_previousIndex = route.m_patrolPoints.Length - 1;
	}

	public int NextPatrolPointIndex
	{
		get { return m_nextIndex; }
	}

	public PatrolPoint NextPatrolPoint
	{
		get { return m_route.m_patrolPoints[m_nextIndex]; }
	}

	public PatrolPoint PreviousPatrolPoint
	{
		get { return m_route.m_patrolPoints[m_previousIndex]; }
	}

	/// <summary>
	/// The normal of the stretch being walked: that of the point last left.
	/// </summary>
	public Vector3 CurrentNormal
	{
		get { return PreviousPatrolPoint.normal; }
	}

	/// <summary>
	/// Unit direction from currentPos to the next point. When that point is no further than this
	/// step, the helper moves on and heads for the point after it.
	/// </summary>
	public Vector3 GetPatrolDirection(Vector3 currentPos, float distanceThisStep)
	{
		Vector3 toNext = NextPatrolPoint.position - currentPos;

		if (toNext.magnitude <= distanceThisStep)
		{
			MoveToNextPatrolPoint();
			toNext = NextPatrolPoint.position - currentPos;
		}

		return toNext.normalized;
	}

	public void MoveToNextPatrolPoint()
	{
		m_previousIndex = m_nextIndex;
		m_nextIndex = (m_nextIndex + 1) % m_route.m_patrolPoints.Length;
	}

	/// <summary>
	/// Heads for the point of the route nearest to position.
	/// </summary>
	public void MoveToClosestPatrolPoint(Vector3 position)
	{
		int closest = 0;
		float closestDistance = float.MaxValue;

		for (int i = 0; i < m_route.m_patrolPoints.Length; ++i)
		{
			float distance = Vector3.Distance(m_route.m_patrolPoints[i].position, position);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closest = i;
			}
		}

		m_nextIndex = closest;
		m_previousIndex = (closest + m_route.m_patrolPoints.Length - 1) % m_route.m_patrolPoints.Length;
	}
}
