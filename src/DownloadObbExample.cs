/*
 * On Start it activates m_activateOnComplete and disables this component.
 */
using UnityEngine;

public class DownloadObbExample : MonoBehaviour {
	private string expPath;
	private bool alreadyLogged;
	public GameObject m_activateOnComplete;
	public bool m_useSplitBinary = false;
	private bool downloadStarted = false;
	private bool m_complete = false;
	public Texture2D background;
	public GUIStyle m_textStyle;
	public GUIStyle m_buttonStyle;
	public float m_buttonWidth = 0.5f;
	public float m_buttonHeight = 0.4f;
	
	// Use this for initialization
	void Start()
	{
		FinishLoad();
	}

	private void FinishLoad()
	{
		// m_complete makes any later call do nothing.
		if(!m_complete)
		{	
			m_activateOnComplete.SetActive(true);
			m_complete = true;
			// Disabling stops Unity from calling Update and OnGUI on this component.
			enabled = false;
		}
	}
}
