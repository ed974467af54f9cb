/*
 * Brackets a cutscene with this component's active state. Enabling it passes the sequences,
 * objects to disable, skip time, fade camera and end-level flag to GameManager, and disabling it
 * ends the cutscene.
 */
using UnityEngine;

public class CutsceneController : MonoBehaviour
{
	[SerializeField]
	USSequencer [] m_sequences;
	[SerializeField]
	GameObject [] m_objectsToDisable;
	[SerializeField]
	float m_skipTime;
	[SerializeField]
	GameObject m_fadeCamera;
	[SerializeField]
	bool endLevel;
	#region MonoBehaviour Implementation

	void OnEnable()
	{
		GameManager.Instance.BeginCutscene( this, m_sequences, m_objectsToDisable, m_skipTime, m_fadeCamera, endLevel );
	}
	
	
	void OnDisable()
	{
		GameManager.Instance.EndCutscene();
	}
	
	#endregion
}
