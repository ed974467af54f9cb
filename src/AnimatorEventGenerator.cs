/*
 * Watches each layer of an animator and sends the receiver OnBeginAnimationTransition once when a
 * layer enters a transition, and OnEndAnimationTransition once when the layer leaves it. Each
 * message carries an AnimationEventInfo for that layer. A per-layer flag array, sized in Start,
 * records which layers have already reported a start.
 */
using UnityEngine;

public class AnimatorEventGenerator : MonoBehaviour
{
	[SerializeField]
	private Animator m_animatorToMonitor;
	[SerializeField]
	private GameObject m_messageReceiver;
	
	void Start()
	{
	    // The layer count is read once here, so Update only loops over these layers.
	    m_numLayers = m_animatorToMonitor.layerCount;
		m_transitionMessageSent = new bool[m_numLayers];
		for(int i=0;i<m_numLayers;i++)
		{
			m_transitionMessageSent[i] = false;
		}
	}
	

	void Update()
	{
		for(int i=0;i<m_numLayers;i++)
		{
			AnimatorStateInfo currentInfo = m_animatorToMonitor.GetCurrentAnimatorStateInfo(i);
			AnimatorStateInfo nextInfo = m_animatorToMonitor.GetNextAnimatorStateInfo(i);
			
			if(m_animatorToMonitor.IsInTransition(i))
			{
				if(!m_transitionMessageSent[i])
				{
					// The flag stops this message from repeating on every frame of the same
					// transition.
					m_messageReceiver.SendMessage("OnBeginAnimationTransition", new AnimationEventInfo(i, nextInfo, currentInfo), SendMessageOptions.DontRequireReceiver);
					m_transitionMessageSent[i] = true;
				}
			}
			else
			{
				if(m_transitionMessageSent[i])
				{
					m_messageReceiver.SendMessage("OnEndAnimationTransition", new AnimationEventInfo(i, nextInfo, currentInfo), SendMessageOptions.DontRequireReceiver);
				}
				// Reset every frame outside a transition, so the next transition reports a new
				// begin.
				m_transitionMessageSent[i] = false;
			}
		}
	}
	
	private bool[] m_transitionMessageSent;
	private int m_numLayers;
}
