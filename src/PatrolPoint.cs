/*
 * One point of a PatrolRoute. Its position is where the object is placed in the scene, and its up
 * axis is the surface normal that walkers on the route stand on.
 */
using UnityEngine;

[AddComponentMenu("AI/Patrol Point")]
public class PatrolPoint : MonoBehaviour
{
	public Vector3 position
	{
		get { return transform.position; }
	}

	public Vector3 normal
	{
		get { return transform.up; }
	}
}
