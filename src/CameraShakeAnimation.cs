/*
 * Shakes the object it sits on (a child of the camera rig) when a crash calls OnTriggerShake: for
 * m_shakeDuration seconds its local position jumps about its resting place by up to
 * m_shakeAmount, dying away to nothing, and then it is put back.
 */
using UnityEngine;

[AddComponentMenu("Camera/Camera Shake Animation")]
public class CameraShakeAnimation : MonoBehaviour
{
	public float m_shakeDuration = 0.5f;
	public float m_shakeAmount = 0.5f;

	private float m_shakeTimer;
	private Vector3 m_restPosition;

	void Start()
	{
		m_restPosition = transform.localPosition;
	}

	public void OnTriggerShake()
	{
		m_shakeTimer = m_shakeDuration;
	}

	void LateUpdate()
	{
		if (m_shakeTimer <= 0f)
		{
			return;
		}

		m_shakeTimer -= Time.deltaTime;
		if (m_shakeTimer <= 0f)
		{
			transform.localPosition = m_restPosition;
			return;
		}

		float strength = m_shakeAmount * m_shakeTimer / m_shakeDuration;
		Vector3 shake = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * strength;
		transform.localPosition = m_restPosition + shake;
	}
}
