/*
 * The flight-chase camera. Each frame it sits TetherDistance behind the "Player"-tagged flyer
 * along the "Flight Tracker"'s heading, raised by m_height along the tracker's up, and looks at the
 * flyer. FOVLerpTo sets the field of view the camera eases towards at m_fovLerpSpeed.
 */
using UnityEngine;

[AddComponentMenu("Camera/Fly Chase Camera Controller")]
public class FlyChaseCameraController : MonoBehaviour
{
	public float m_tetherDistance = 10.0f;
	public float m_height = 2.0f;
	public float m_fovLerpSpeed = 2.0f;

	private Transform m_target;
	private Transform m_tracker;
	private float m_wantedFOV;
	private bool m_lerpingFOV = false;

	public float TetherDistance
	{
		get { return m_tetherDistance; }
		set { m_tetherDistance = value; }
	}

	public void FOVLerpTo(float fov)
	{
		m_wantedFOV = fov;
		m_lerpingFOV = true;
	}

	void LateUpdate()
	{
		if (m_lerpingFOV)
		{
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, m_wantedFOV, m_fovLerpSpeed * Time.deltaTime);
		}

		if (m_target == null)
		{
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			GameObject tracker = GameObject.FindGameObjectWithTag("Flight Tracker");
			if (player == null || tracker == null)
			{
				return;
			}
			m_target = player.transform;
			m_tracker = tracker.transform;
		}

		transform.position = m_target.position - m_tracker.forward * m_tetherDistance + m_tracker.up * m_height;
		transform.rotation = Quaternion.LookRotation(m_target.position - transform.position, m_tracker.up);
	}
}
