/*
 * Holds the flight-chase flyer on a tether to the "Flight Tracker" that runs along the path: each
 * physics step the flyer is placed m_distanceToTarget behind the tracker, moved off its line by the
 * track offset (x along the tracker's right, y along its up), and turned to the tracker's heading.
 * Move steers the offset within m_maxOffset; BlendToNoOffset eases it back to the line over
 * m_blendTime seconds. With a CharacterController the flyer is moved by it, so it meets obstacles.
 */
using UnityEngine;

[AddComponentMenu("Player/Tethered Object Controller")]
public class TetheredObjectController : MonoBehaviour
{
	public float m_distanceToTarget = 10.0f;
	public Vector2 m_maxOffset = new Vector2(10.0f, 6.0f);
	public float m_blendTime = 0.5f;

	private Transform m_target;
	private CharacterController m_characterController;
	private Vector2 m_offset;
	private float m_blendTimer;

	public Vector2 TrackOffset
	{
		get { return m_offset; }
	}

	void Start()
	{
		m_target = GameObject.FindGameObjectWithTag("Flight Tracker").transform;
		m_characterController = GetComponent<CharacterController>();
	}

	public void Move(Vector3 offsetDelta)
	{
		m_offset.x = Mathf.Clamp(m_offset.x + offsetDelta.x, -m_maxOffset.x, m_maxOffset.x);
		m_offset.y = Mathf.Clamp(m_offset.y + offsetDelta.y, -m_maxOffset.y, m_maxOffset.y);
	}

	public void SetOffset(Vector2 rightUp)
	{
		m_offset = rightUp;
	}

	public void BlendToNoOffset()
	{
		m_blendTimer = m_blendTime;
	}

	void FixedUpdate()
	{
		if (m_blendTimer > 0f)
		{
			float remaining = Mathf.Max(0f, m_blendTimer - Time.fixedDeltaTime);
			m_offset *= remaining / m_blendTimer;
			m_blendTimer = remaining;
		}

		Vector3 position = m_target.position - m_target.forward * m_distanceToTarget
			+ m_target.right * m_offset.x + m_target.up * m_offset.y;

		if (m_characterController != null)
		{
			m_characterController.Move(position - transform.position);
		}
		else
		{
			transform.position = position;
		}

		transform.rotation = m_target.rotation;
	}
}
