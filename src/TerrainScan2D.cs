using UnityEngine;
using System.Collections.Generic;

public class TerrainScan2D : MonoBehaviour
{
    public float m_deltaDistance = 1;
    public float m_maxHeightDelta = 0.5f;

    List<Vector3> m_groundPoints = new List<Vector3>();

	public void Scan ()
    {
        // Start from transform
        Vector3 start = transform.position;

        // Spanning using fixed length segments
        for (int i = 0; i < 100; ++i)
        {
            RaycastHit rayHit;

            // Raycast down until we find terrain
            bool rayResult = Physics.Raycast(start, Vector3.down, out rayHit, 100, 1 << LayerMask.NameToLayer("Terrain"));
            if (rayResult)
            {
                // Save point
                m_groundPoints.Add(rayHit.point);

                // Look for more terrain forward
                Vector3 forward = new Vector3(rayHit.normal.y, -rayHit.normal.x) * m_deltaDistance;

                // Move ray start point up towards our maxAngle
                start = rayHit.point + (rayHit.normal * m_maxHeightDelta);

                // Raycast forwards towards next point
                rayResult = Physics.Raycast(start, forward, out rayHit, m_deltaDistance, 1 << LayerMask.NameToLayer("Terrain"));
                if (rayResult)
                {
                    // Save point
                    m_groundPoints.Add(rayHit.point);
                }

                // Set next point
                start = forward + start;
            }
        }
    }

    void OnDrawGizmos()
    {
        // recalculate all points for runtime edits
        m_groundPoints.Clear();
        Scan();

        if(m_groundPoints.Count > 0)
        {
            // Draw ground
            Vector3 pointA = m_groundPoints[0];
            for (int i = 1; i < m_groundPoints.Count; ++i)
            {
                Vector3 pointB = m_groundPoints[i];
                Gizmos.DrawLine(pointA, pointB);
                pointA = pointB;
            }
        }
    }
}
