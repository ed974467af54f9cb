/*
 * Beside a SpawnManager: starts its next wave when the current one is defeated, while there is one.
 */
using UnityEngine;

public class SpawnNextWave : MonoBehaviour
{
	void OnWaveDefeated( SpawnManager spawnManager )
	{
		if( spawnManager.HasNextWave )
		{
			spawnManager.StartNextWave();
		}
	}
}
