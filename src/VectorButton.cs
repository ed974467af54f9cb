/*
 * A menu button with a lit and an unlit look, each an object shown only in its own state. The
 * button's collider takes the clicks; ButtonToggleGroup decides which button is lit.
 */
using UnityEngine;

public class VectorButton : MonoBehaviour
{
	public GameObject m_litState;
	public GameObject m_unlitState;
	
	public void SetState(bool lit)
	{
		NGUITools.SetActive(m_litState, lit);
		NGUITools.SetActive(m_unlitState, !lit);
	}
}
