/*
 * Walks a worm along world x at m_speed and turns it toward its direction of travel. Reaching an
 * end point plays the idle clip once and stops movement. A coroutine waits for that clip to
 * finish, then restarts the looping walk with the direction reversed.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("AI/Worm AI")]
public class WormAI : MonoBehaviour 
{
	public AnimationClip m_idleAnim;
	public AnimationClip m_walkAnim;
	public bool m_left = true;
	public float m_speed = 1;
	
	bool m_idle=false;
		
	void Start() 
	{
		// Start walking by default
		animation[m_walkAnim.name].wrapMode = WrapMode.Loop;
		animation.Play(m_walkAnim.name);
	}
	
	void Update () 
	{
		if (!m_idle)
		{
			Vector3 dir = Vector3.right;
			if (m_left)
				dir = -dir;
			
            dir *= m_speed;
            transform.position += dir * Time.deltaTime;
            
            Quaternion rot = Quaternion.Euler(0f, m_left ? 180f : 0f, 0f);
            // Lerping by deltaTime eases the yaw toward 180 or 0 degrees instead of snapping, so
            // the turn lags behind the change of direction.
            transform.rotation = Quaternion.Lerp(transform.rotation, rot, Time.deltaTime);
		}
	}
	
	IEnumerator IdleAnimHandler()
	{
		// Wait for idle to complete animation
		while (animation.isPlaying)
		{
			yield return new WaitForSeconds(0);
		}
		
		// Play walking animation and continue walking
		animation[m_walkAnim.name].wrapMode = WrapMode.Loop;
		animation.Play(m_walkAnim.name);
		m_idle = false;
		m_left = !m_left;
	}
	
	void OnEndPointReached()
	{
		animation[m_idleAnim.name].wrapMode = WrapMode.Once;
		animation.Play(m_idleAnim.name);
		m_idle = true;
		
		// post message to idle animation complete
		StartCoroutine(IdleAnimHandler());
	}
}
