/*
 * The platformer camera, on the "MainCamera"-tagged object. Once told to follow, it eases each
 * frame towards its target's position plus m_offset, at m_followSpeed. Its height follows the
 * target except in a jump: a single jump holds the height the jump started from, and a double jump
 * follows the target up but not below that height. Bias triggers move the camera while the player
 * is inside them, one amount per trigger: up, down, left and right biases shift it by their sums,
 * and out biases take it further back, the offset's depth scaled by the largest of them.
 * ResetInterp makes the next frame jump straight to the wanted place instead of easing there.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Camera/Side Scroller Camera")]
public class SideScrollerCamera : MonoBehaviour
{
	public Vector3 m_offset = new Vector3(0f, 2f, -15f);
	public float m_followSpeed = 5f;

	private Transform m_target;
	private bool m_followTarget;
	private bool m_singleJump;
	private bool m_doubleJump;
	private float m_jumpStartHeight;
	private bool m_resetInterp = true;

	private Dictionary<MonoBehaviour, float> m_upBias = new Dictionary<MonoBehaviour, float>();
	private Dictionary<MonoBehaviour, float> m_downBias = new Dictionary<MonoBehaviour, float>();
	private Dictionary<MonoBehaviour, float> m_leftBias = new Dictionary<MonoBehaviour, float>();
	private Dictionary<MonoBehaviour, float> m_rightBias = new Dictionary<MonoBehaviour, float>();
	private Dictionary<MonoBehaviour, float> m_outBias = new Dictionary<MonoBehaviour, float>();

	public bool FollowTarget
	{
		set { m_followTarget = value; }
	}

	public bool SingleJump
	{
		set
		{
			if (value && !m_singleJump && m_target != null)
			{
				m_jumpStartHeight = m_target.position.y;
			}
			m_singleJump = value;
		}
	}

	public bool DoubleJump
	{
		set { m_doubleJump = value; }
	}

	public void SetTarget(GameObject target)
	{
		m_target = target.transform;
	}

	public void ResetInterp()
	{
		m_resetInterp = true;
	}

	public void AddUpBias(MonoBehaviour trigger, float amount) { m_upBias[trigger] = amount; }
	public void RemoveUpBias(MonoBehaviour trigger) { m_upBias.Remove(trigger); }
	public void AddDownBias(MonoBehaviour trigger, float amount) { m_downBias[trigger] = amount; }
	public void RemoveDownBias(MonoBehaviour trigger) { m_downBias.Remove(trigger); }
	public void AddLeftBias(MonoBehaviour trigger, float amount) { m_leftBias[trigger] = amount; }
	public void RemoveLeftBias(MonoBehaviour trigger) { m_leftBias.Remove(trigger); }
	public void AddRightBias(MonoBehaviour trigger, float amount) { m_rightBias[trigger] = amount; }
	public void RemoveRightBias(MonoBehaviour trigger) { m_rightBias.Remove(trigger); }
	public void AddOutBias(MonoBehaviour trigger, float amount) { m_outBias[trigger] = amount; }
	public void RemoveOutBias(MonoBehaviour trigger) { m_outBias.Remove(trigger); }

	void LateUpdate()
	{
		if (!m_followTarget || m_target == null)
		{
			return;
		}

		Vector3 targetPosition = m_target.position;

		float height = targetPosition.y;
		if (m_singleJump)
		{
			height = m_jumpStartHeight;
		}
		else if (m_doubleJump)
		{
			height = Mathf.Max(height, m_jumpStartHeight);
		}

		float depthScale = 1f;
		if (m_outBias.Count > 0)
		{
			depthScale = float.MinValue;
			foreach (float bias in m_outBias.Values)
			{
				depthScale = Mathf.Max(depthScale, bias);
			}
		}

		Vector3 wanted = new Vector3(
			targetPosition.x + m_offset.x + Sum(m_rightBias) - Sum(m_leftBias),
			height + m_offset.y + Sum(m_upBias) - Sum(m_downBias),
			targetPosition.z + m_offset.z * depthScale);

		if (m_resetInterp)
		{
			transform.position = wanted;
			m_resetInterp = false;
		}
		else
		{
			transform.position = Vector3.Lerp(transform.position, wanted, m_followSpeed * Time.deltaTime);
		}
	}

	private static float Sum(Dictionary<MonoBehaviour, float> biases)
	{
		float sum = 0f;
		foreach (float bias in biases.Values)
		{
			sum += bias;
		}
		return sum;
	}
}
