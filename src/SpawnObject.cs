/*
 * Stores the manager given by OnObjectSpawned and reports to it when destroyed, keeping its wave
 * count current.
 */
using UnityEngine;

public class SpawnObject : MonoBehaviour
{
    SpawnManager m_spawnManager;
    void OnDestroy()
    {
        if (m_spawnManager != null)
            m_spawnManager.OnSpawnObjectDestroyed(this.gameObject);
    }

    void OnObjectSpawned(SpawnManager manager)
    {
        m_spawnManager = manager;
    }
}
