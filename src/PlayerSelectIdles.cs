/*
 * The character of the save-slot menu plays a special idle of its own for each slot: the value
 * (1 to 3) goes to the animator, whose controller picks the idle.
 */
using UnityEngine;

public class PlayerSelectIdles : MonoBehaviour
{
	public Animator m_animator;
	
	public void SetSpecialIdleValue(int value)
	{
		m_animator.SetInteger("SpecialIdle", value);
	}
}
