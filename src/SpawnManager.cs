/*
 * Spawns objects in waves. Each wave entry gives a spawn count and a random delay range. Update
 * instantiates a random prefab at a random point of the first spawn region each time the delay
 * runs out, until the wave's count is reached. Spawned objects are told about this manager by an
 * OnObjectSpawned message and report back through OnSpawnObjectDestroyed. When the remaining count
 * reaches zero, OnWaveDefeated is sent to this object's components. Advancing to another wave is
 * left to callers of StartNextWave or Restart.
 */
using UnityEngine;
using System.Collections.Generic;
public class SpawnManager : MonoBehaviour
{
    [System.Serializable]
    public class SpawnWaveInfo
    {
        public int m_numberOfSpawns;
        public float m_minSecondsBetweenSpawns;
        public float m_maxSecondsBetweenSpawns;
    }

    SpawnWaveInfo m_currentWaveInfo;
    /// <summary>
    /// Counts down from the wave's spawn total as spawned objects are destroyed, independent of
    /// m_spawnedObjects.
    /// </summary>
    int m_currentWaveObjectsRemaining;

    [SerializeField]
    private SpawnWaveInfo[] m_spawnWaves;

    [SerializeField]
    private SpawnRegion[] m_spawnRegions;

    [SerializeField]
    private GameObject[] m_spawnObjects;

    /// <summary>
    /// A value of -1 means no wave yet, so the first StartNextWave lands on index 0.
    /// </summary>
    private int m_currentWaveIndex = -1;
    private int m_currentWaveSpawnCount = -1;

    // List of currently spawned objects
    List<GameObject> m_spawnedObjects = new List<GameObject>();

    float m_timer;

    void Start()
    {
        StartNextWave();
    }

    void Update()
    {
        // Nothing spawns before a wave starts, after Restart(false), or once the wave has spawned
        // its full count.
        if (m_currentWaveInfo == null || m_currentWaveSpawnCount >= m_currentWaveInfo.m_numberOfSpawns)
            return;

        // Subtract timer
        m_timer -= Time.deltaTime;

        if (m_timer <= 0)
        {
            // Reset time
            m_timer = Random.Range(m_currentWaveInfo.m_minSecondsBetweenSpawns, m_currentWaveInfo.m_maxSecondsBetweenSpawns);

            // The integer overload of Random.Range excludes the upper bound, so every index of
            // m_spawnObjects can be picked and none past the end.
            int monsterId = Random.Range(0, m_spawnObjects.Length);

            // Pick a random spawn point
            Vector3 spawnPoint = m_spawnRegions[0].GetRandomSpawnPoint();

            // Spawn a monster
            GameObject newobj = Instantiate(m_spawnObjects[monsterId], spawnPoint, Quaternion.identity) as GameObject;
            
            // add to list
            m_spawnedObjects.Add(newobj);

            // Increase wave spawn count
            m_currentWaveSpawnCount++;

            // The first message hands the new instance to components on the manager's own object.
            // The second tells the instance its manager, which SpawnObject stores so it can report
            // its destruction.
            SendMessage("OnObjectSpawned", newobj, SendMessageOptions.DontRequireReceiver);
            newobj.SendMessage("OnObjectSpawned", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public bool HasNextWave
    {
        get
        {
            // Example: with 3 waves this is true at indices -1, 0 and 1 and false at 2.
            return m_currentWaveIndex < (m_spawnWaves.Length - 1);
        }
    }

    public void OnSpawnObjectDestroyed(GameObject destroyedObject)
    {
        m_spawnedObjects.Remove(destroyedObject);

        m_currentWaveObjectsRemaining--;

        // Because the test is <=, every further destroy after the count reaches zero sends
        // OnWaveDefeated again.
        if(m_currentWaveObjectsRemaining <= 0)
        {
            SendMessage("OnWaveDefeated", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void StartNextWave()
    {
        // The index advances before the array lookup, so HasNextWave should be true before calling
        // this.
        m_currentWaveIndex++;
        m_currentWaveInfo = m_spawnWaves[m_currentWaveIndex];
        m_currentWaveSpawnCount = 0;
        m_currentWaveObjectsRemaining = m_currentWaveInfo.m_numberOfSpawns;
        // The first spawn of a wave also waits a random delay from the wave's range.
        m_timer = Random.Range(m_currentWaveInfo.m_minSecondsBetweenSpawns, m_currentWaveInfo.m_maxSecondsBetweenSpawns);
    }

    /// <summary>
    /// Only the wave index and info are reset; spawned objects and the remaining count stay as they
    /// are.
    /// </summary>
    public void Restart(bool start)
    {
        m_currentWaveIndex = -1;
        m_currentWaveInfo = null;

        if(start)
            StartNextWave();
    }

}
