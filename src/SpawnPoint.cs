/*
 * Spawns m_objectToSpawn at this point every m_secondsBetweenSpawns, the first on its first frame,
 * and sends OnObjectSpawned with the new object to this object's own scripts in the same frame, so
 * they can set it up before its Start.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
	public GameObject m_objectToSpawn;
	public float m_secondsBetweenSpawns = 5.0f;
	
	private float m_timer;
	
	void Update()
	{
		m_timer -= Time.deltaTime;
		
		if(m_timer > 0.0f)
		{
			return;
		}
		
		m_timer = m_secondsBetweenSpawns;
		
		GameObject spawnedObject = Instantiate(m_objectToSpawn, transform.position, transform.rotation) as GameObject;
		
		SendMessage("OnObjectSpawned", spawnedObject, SendMessageOptions.DontRequireReceiver);
	}
}
