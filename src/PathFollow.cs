/*
 * Moves an object along a PatrolRoute at a fixed speed each physics step, using a
 * FollowPatrolRouteHelper for direction. Rotation is turned smoothly toward the direction of
 * travel. StoreCurrentState and RestoreState snapshot the position and the next patrol point index
 * and later put the object back on the route with the same index.
 */
using UnityEngine;

public class PathFollow : MonoBehaviour 
{
    public bool isPaused = false;
    public PatrolRoute m_patrolRoute;
    public float m_speed;

    private FollowPatrolRouteHelper m_patrolRouteHelper;

    private Vector3 m_direction;
    public Vector3 MovementDirection { get { return m_direction; } }

    private Vector3 m_normal;
    public Vector3 MovementNormal { get { return m_normal; } }

    private Vector3 m_storedPosition;
    private int m_storedNextPatrolPointIndex;

	// Use this for initialization
	void Start ()
    {
        m_patrolRouteHelper = new FollowPatrolRouteHelper(m_patrolRoute);
        // The helper is aimed at the patrol point nearest the start position, and the object then
        // jumps onto that next point.
        m_patrolRouteHelper.MoveToClosestPatrolPoint( transform.position );

        transform.position = m_patrolRouteHelper.NextPatrolPoint.position ;
	}
	
	void FixedUpdate ()
    {
        if (isPaused)
            return;

        // Speed 5 with a 0.02 s step moves 0.1 units per FixedUpdate.
        float distanceToMove = m_speed * Time.fixedDeltaTime;

        m_direction = m_patrolRouteHelper.GetPatrolDirection(transform.position, distanceToMove);

        // Each step covers a tenth of the remaining turn, so heading changes ease in rather than
        // snap.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(m_direction), 0.1f);
        m_normal = transform.right;

        transform.position = transform.position + (m_direction * distanceToMove);
	}

    public void StoreCurrentState()
    {
        m_storedPosition = transform.position;
        m_storedNextPatrolPointIndex = m_patrolRouteHelper.NextPatrolPointIndex;
    }

    public void RestoreState()
    {
        // put us back on the path properly, and then we'll hop in step with the other list.
        transform.position = m_storedPosition;
        m_patrolRouteHelper.MoveToClosestPatrolPoint( m_storedPosition );

        // The helper is advanced one point at a time until its index matches the one saved by
        // StoreCurrentState.
        while(m_patrolRouteHelper.NextPatrolPointIndex != m_storedNextPatrolPointIndex)
        {
            m_patrolRouteHelper.MoveToNextPatrolPoint();
        }

        // A zero distance yields the current heading without moving along the route.
        m_direction = m_patrolRouteHelper.GetPatrolDirection( transform.position, 0.0f );
        transform.rotation = Quaternion.LookRotation( m_direction );
    }
}
