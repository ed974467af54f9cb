/*
 * Handles OnObjectSpawned by giving the spawned object's AntAI this patrol route.
 */
using UnityEngine;

[RequireComponent (typeof (SpawnPoint))]
public class AntSpawnPoint : MonoBehaviour {

	public PatrolRoute m_patrolRoute;
	
	void OnObjectSpawned(GameObject objSpawned)
	{
		AntAI antAI = objSpawned.GetComponent<AntAI>();		
		antAI.m_patrolRoute = m_patrolRoute;
	}
}
