using UnityEngine;
public class SpawnRegion : MonoBehaviour
{
    [SerializeField]
    Vector3 m_spawnSize;

    // Generates a random spawn point inside the spawn area
    public Vector3 GetRandomSpawnPoint()
    {
        // Random recangle point inside the free spawn area
        float randomWidth = Random.Range(-m_spawnSize.x / 2, m_spawnSize.x / 2);
        float randomHeight = Random.Range(-m_spawnSize.y / 2, m_spawnSize.y / 2);
        float randomDepth = Random.Range(-m_spawnSize.z / 2, m_spawnSize.z / 2);

        Vector3 result = new Vector3(randomWidth, randomHeight, randomDepth);

        // Convert to world space
        result = transform.TransformPoint(result);

        return result;
    }

    void OnDrawGizmos()
    {
        Matrix4x4 oldMatrix = Gizmos.matrix;
        Gizmos.matrix = transform.localToWorldMatrix;

        Gizmos.DrawWireCube(Vector3.zero, m_spawnSize);

        Gizmos.matrix = oldMatrix;
    }
}
