/*
 * Pulls a pickup into a vacuum once it enters a trigger on the Vacuum layer. After m_delay seconds
 * it turns off gravity and moves straight at the target at m_speed units per second. Within 0.5
 * units it sends ApplyCollection to the handler, or to itself, and destroys itself.
 */
using UnityEngine;

public class Vacuum : MonoBehaviour
{
	[SerializeField]
	private float m_speed = 0;
	[SerializeField]
	private float m_delay = 0;
    [SerializeField]
    GameObject m_applyCollectionHandler = null;

	private bool m_suction = false;
	private Rigidbody m_rigidbody;
	private Transform m_targetTransform;

    private float m_timeLeftBeforeVacuum;

    // Use this for initialization
    void Start ()
    {
		m_rigidbody = this.rigidbody;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Vacuum"))
        {
            m_suction = true;
            m_targetTransform = other.transform;
        }
    }
    void OnTriggerExit(Collider other)
    {
    }
	
	// Update is called once per frame
	void Update ()
	{      
        // m_delay counts down even before suction starts, so time spent outside the vacuum uses it
        // up too.
        if (m_suction == false || m_delay > 0)
        {
            m_delay -= Time.deltaTime;
			return;
        }

		if(m_rigidbody != null)
		{
			m_rigidbody.useGravity = false;
		}
		// MoveTowards never overshoots the target, so with a positive speed the distance falls to
		// the 0.5 threshold.
		Vector3 newPosition = Vector3.MoveTowards(this.transform.position, m_targetTransform.position,
            Time.deltaTime * m_speed);
        this.transform.position = newPosition;

		float distance = Vector3.Distance(this.transform.position, m_targetTransform.position); 
		if( distance <= 0.5f )
		{
            // With no handler assigned, the message goes to this object; DontRequireReceiver means
            // nothing fails if no component handles it.
            GameObject applyCollectionHandler = m_applyCollectionHandler == null ? gameObject : m_applyCollectionHandler;
            applyCollectionHandler.SendMessage("ApplyCollection", SendMessageOptions.DontRequireReceiver);
			Destroy(this.gameObject);
		}
	}
}
