using UnityEngine;

/// <summary>
/// Starts its SpawnManager's next wave when the current one is defeated, while there is one.
/// </summary>
public class SpawnNextWave : MonoBehaviour
{
	void OnWaveDefeated(SpawnManager spawnManager)
	{
		if(spawnManager.HasNextWave)
			spawnManager.StartNextWave();
	}
}
