/*
 * Makes a set of VectorButtons behave as a radio group. Each button gets a UIButtonMessage that
 * sends its click to OnClick here, which turns the previous button off and the clicked one on. The
 * selected button is switched on again whenever this object is enabled.
 */
using UnityEngine;

public class ButtonToggleGroup : MonoBehaviour
{
	public VectorButton[] m_vectorButtons;
	public VectorButton m_defaultToggle;
	private VectorButton m_currentToggleButton;

	void Awake()
	{
		foreach (VectorButton vectorButton in m_vectorButtons)
		{
			vectorButton.SetState(false);
			UIButtonMessage messager = vectorButton.gameObject.AddComponent<UIButtonMessage>();
			messager.target = gameObject;
			messager.functionName = "OnClick";
			messager.trigger = UIButtonMessage.Trigger.OnClick;
		}
        // With no default assigned, every button starts off and m_currentToggleButton stays null
        // until the first click.
        if (m_defaultToggle != null)
        {
            m_currentToggleButton = m_defaultToggle;
            m_currentToggleButton.SetState(true);
        }
	}

	void OnClick(GameObject sender)
	{
		// Check for valid
		VectorButton vectorSender = sender.GetComponent<VectorButton>();
		// A sender without a VectorButton is ignored and the current selection stays as it was.
		if (vectorSender == null)
		{
			return;
		}

		// If we already have a button toggled turn off the texture
		if (m_currentToggleButton != null)
		{
			m_currentToggleButton.SetState(false);
		}

		// Flip to new selected button
		vectorSender.SetState(true);
		m_currentToggleButton = vectorSender;
	}

    void OnEnable()
    {
		if (m_currentToggleButton == null)
		{
			return;
		}
		m_currentToggleButton.SetState(true);
    }
}
