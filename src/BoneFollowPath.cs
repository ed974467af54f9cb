/*
 * Moves this object along a patrol route and turns a set of bone objects to follow the same route.
 * A FollowPatrolRouteHelper drives the root in FixedUpdate. Each bone gets its own helper, which
 * starts at the patrol point closest to that bone. After animation, LateUpdate projects each bone
 * onto its helper's current route segment and rolls the bone by its angle from the root's facing.
 */
using UnityEngine;

[AddComponentMenu("AI/Bone Follow Path")]
public class BoneFollowPath : MonoBehaviour
{
	[System.Serializable]
	public class BoneInfo
	{
		public GameObject m_bone;
		public GameObject m_parentBone;
	}
	
	public PatrolRoute m_route;
	public BoneFollowPath.BoneInfo[] m_bones;

	public float m_speed = 2.0f;

	Rigidbody m_rigidBody;

	FollowPatrolRouteHelper m_followPatrolRoute;

	FollowPatrolRouteHelper[] m_boneFollowHelper;

	Vector3 m_velocity;

	void Start ()
	{
		m_rigidBody = rigidbody;
		if ( m_rigidBody )
		{
			m_rigidBody.useGravity = false;
			m_rigidBody.freezeRotation = true;
		}

		// Helper for the root's own movement; it is kept separate from the per-bone helpers so
		// each can track a different segment.
		m_followPatrolRoute = new FollowPatrolRouteHelper( m_route ); 

		m_boneFollowHelper = new FollowPatrolRouteHelper[m_bones.Length];

		for ( int i = 0; i < m_bones.Length; ++i )
		{
			m_boneFollowHelper[i] = new FollowPatrolRouteHelper( m_route );
			// Each bone starts on the route segment nearest its own position rather than the
			// root's, so bones spread along the body sit on different segments.
			m_boneFollowHelper[i].MoveToClosestPatrolPoint( m_bones[i].m_bone.transform.position );
		}
    }

    void FixedUpdate ()
    {
		// Time.deltaTime inside FixedUpdate gives the fixed step, so this is the distance covered
		// in one physics tick.
		float distance = m_speed * Time.deltaTime;

		m_velocity = m_followPatrolRoute.GetPatrolDirection( transform.position, distance );

		if ( m_velocity != Vector3.zero )
		{
			// The previous patrol point's normal is the up vector, so the root tilts with the
			// route surface; a zero direction would give no look rotation, so the rotation is left
			// as it is.
			transform.rotation = Quaternion.LookRotation( m_velocity, m_followPatrolRoute.PreviousPatrolPoint.normal );
		}

		// The position advances by the returned direction scaled by distance; with a rigidbody
		// this goes through MovePosition.
		Vector3 newPosition = transform.position + m_velocity * distance;

		if ( m_rigidBody )
		{
			m_rigidBody.MovePosition( newPosition );
		}
		else
		{			
			transform.position = newPosition;
		}
	}

	void LateUpdate()
	{
		DoBoneUpdate();
	}

	void DoBoneUpdate()
	{
		float distance = m_speed * Time.deltaTime;

		for ( int i = 0; i < m_bones.Length; ++i )
		{
			BoneInfo boneInfo = m_bones[i];
			FollowPatrolRouteHelper boneFollowHelper = m_boneFollowHelper[i];

			// Projects the bone onto the line from the previous to the next patrol point. Example:
			// previous (0,0,0), next (4,0,0), bone (1,2,0): direction (1,0,0), dot 1, projected
			// point (1,0,0).
			Vector3 boneToRouteBone = boneInfo.m_bone.transform.position - boneFollowHelper.PreviousPatrolPoint.transform.position;
			Vector3 deltaBoneDirection =  ( boneFollowHelper.NextPatrolPoint.transform.position - boneFollowHelper.PreviousPatrolPoint.transform.position ).normalized;
			float dotBoneDistance = Vector3.Dot( boneToRouteBone, deltaBoneDirection );
			Vector3 deltaBoneVector = dotBoneDistance * deltaBoneDirection;
			Vector3 projectedBonePoint = deltaBoneVector + boneFollowHelper.PreviousPatrolPoint.transform.position;
			Vector3 newBoneDirection = boneFollowHelper.GetPatrolDirection( projectedBonePoint, distance );

			// Vector3.Angle is unsigned (0 to 180), and the result is multiplied onto the current
			// rotation, so each LateUpdate adds this angle around the bone's local Z again.
			float angle = Vector3.Angle( transform.forward, newBoneDirection ); 
			boneInfo.m_bone.transform.rotation *= Quaternion.Euler( 0, 0, angle);
		}
	}
}
