/*
 * Draws a rope through this object's child links with a LineRenderer and pushes m_grip sideways
 * from horizontal input.
 */
using UnityEngine;

public class DemoRope : MonoBehaviour {
	
	public Rigidbody m_grip;
	public float m_force = 100.0f;
	private LineRenderer m_lineRenderer;
	private GameObject[] m_ropeLinks;
	private int m_numRopeLinks;
		
	// Use this for initialization
	void Start () 
	{
		m_lineRenderer = GetComponent<LineRenderer>();
		// Each child is one link, and the line gets one vertex per child in child order.
		m_numRopeLinks = transform.childCount;
		m_ropeLinks = new GameObject[m_numRopeLinks];
		m_lineRenderer.SetVertexCount(m_numRopeLinks);
		for(int i = 0; i < m_numRopeLinks; ++i)
		{
			Transform child = transform.GetChild(i);
			m_ropeLinks[i] = child.gameObject;
			m_lineRenderer.SetPosition(i, child.position);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
        float fHorzMove = Input.GetAxis("Horizontal");
		// Force scales with the axis value from -1 to 1, so with m_force 100, full left input
		// pushes with -100 along X.
		m_grip.AddForce(Vector3.right * m_force * fHorzMove);
		// Vertices are refreshed every frame so the line follows the moving links.
		for(int i = 0; i < m_numRopeLinks; ++i)
		{
			m_lineRenderer.SetPosition(i, m_ropeLinks[i].transform.position);
		}
	}
}
