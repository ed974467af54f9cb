/*
 * Fixed snapshot of one animator layer's current and next state, carried as the payload of the
 * transition messages sent by AnimatorEventGenerator.
 */
using UnityEngine;

public class AnimationEventInfo 
{
	public AnimationEventInfo(int layer, AnimatorStateInfo nextStateInfo, AnimatorStateInfo currentStateInfo)
	{
		m_layer = layer;
		m_nextStateInfo = nextStateInfo;
		m_currentStateInfo = currentStateInfo;
	}
	
	public int Layer{get{return m_layer;}}
	public AnimatorStateInfo NextStateInfo{get{return m_nextStateInfo;}}
	public AnimatorStateInfo CurrentStateInfo{get{return m_currentStateInfo;}}
	
	private int m_layer;
	private AnimatorStateInfo m_nextStateInfo;
	private AnimatorStateInfo m_currentStateInfo;
}
