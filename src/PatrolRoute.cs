/*
 * An ordered list of patrol points placed in the scene. Routes loop: the point after the last is
 * the first again.
 */
using UnityEngine;

[AddComponentMenu("AI/Patrol Route")]
public class PatrolRoute : MonoBehaviour
{
	public PatrolPoint[] m_patrolPoints;
}
