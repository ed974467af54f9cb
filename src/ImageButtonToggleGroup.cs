/*
 * Makes a set of UIImageButtons behave as a radio group. The chosen button is disabled to mark it
 * and gets white labels and grey sprites; the others stay enabled with black labels and white
 * sprites. Awake attaches three UIButtonMessage components to each button, routing click,
 * hover-over and hover-out to OnClick, TempResetButtonColor and TempApplyButtonColor here.
 * Hovering the selected button briefly gives it the normal colours, and moving away restores the
 * selected look. Other code sets ToggleButton and then calls FireOnClick to apply the selection.
 */
using UnityEngine;

public class ImageButtonToggleGroup : MonoBehaviour {

    public UIImageButton[] m_imageButtons;

    public UIImageButton m_defaultToggle;

    UIImageButton m_currentToggleButton;
    /// <summary>
    /// Setting this only stores the button; FireOnClick must then be called to apply its look and
    /// state.
    /// </summary>
    public UIImageButton ToggleButton 
    {
        get { return m_currentToggleButton; }
        set { m_currentToggleButton = value; }
    }

    void Awake()
    {
        foreach (UIImageButton button in m_imageButtons)
        {
            // Every button starts enabled, so none looks selected until a click or a FireOnClick
            // call.
            button.isEnabled = true;

            // Sends this button's click to OnClick here, with the button's GameObject as the
            // sender.
            UIButtonMessage msg = button.gameObject.AddComponent<UIButtonMessage>();
            msg.target = gameObject;
            msg.functionName = "OnClick";
            msg.trigger = UIButtonMessage.Trigger.OnClick;

            // Hover-over and hover-out are also reported to this object, so the selected button
            // can show its normal colours while hovered.
            UIButtonMessage msg2 = button.gameObject.AddComponent<UIButtonMessage>();
            msg2.target = gameObject;
            msg2.functionName = "TempResetButtonColor";
            msg2.trigger = UIButtonMessage.Trigger.OnMouseOver;

            UIButtonMessage msg3 = button.gameObject.AddComponent<UIButtonMessage>();
            msg3.target = gameObject;
            msg3.functionName = "TempApplyButtonColor";
            msg3.trigger = UIButtonMessage.Trigger.OnMouseOut;
        }
    }

    //populates the m_currentToggleButton
    void OnClick(GameObject sender)
    {
        UIImageButton clickedButton = sender.GetComponent<UIImageButton>();
        // Senders without a UIImageButton are ignored.
        if (clickedButton == null)
        {
            return;
        }

        // Null on the first click; after that, the old selection is re-enabled and given the
        // normal colours before the new one is marked.
        if (m_currentToggleButton != null)
        {
            m_currentToggleButton.isEnabled = true;
            ResetButtonLabelColor(m_currentToggleButton);
        }
        // The disabled state is what marks the selection; the hover handlers test isEnabled to
        // tell it apart.
        clickedButton.isEnabled = false;
        SetButtonLabelColor(clickedButton);

        m_currentToggleButton = clickedButton;
    }

    public void FireOnClick()
    {
        // ToggleButton must be set first; if it is null, this dereference throws.
        OnClick(m_currentToggleButton.gameObject);
        // Then re-enables and recolours every other button, including any that were disabled
        // without going through OnClick.
        ForceUpdateEnabledButtons();
    }

    //when force enabling the buttons, put them in the correct state and disable the toggle button that is active.
    void ForceUpdateEnabledButtons()
    {
        foreach (UIImageButton button in m_imageButtons)
        {
            if (button != m_currentToggleButton)
            {
                button.isEnabled = true;
                ResetButtonLabelColor(button);
            }
        }
    }

    void TempResetButtonColor(GameObject sender) //button over
    {
        UIImageButton button = sender.GetComponent<UIImageButton>();
        // Only the selected (disabled) button changes on hover-over, taking the normal colours.
        if (!button.isEnabled)
        {
            ResetButtonLabelColor(button);
        }
    }

    void TempApplyButtonColor(GameObject sender) //button out
    {
        UIImageButton button = sender.GetComponent<UIImageButton>();
        
        // Hover-out gives the disabled button the selected look again and gives every other button
        // the normal colours.
        if (!button.isEnabled)
        {
            SetButtonLabelColor(button);
        }
        else
        {
            ResetButtonLabelColor(button);
        }
    }

    void OnEnable()
    {
        if (m_currentToggleButton == null)
        {
            return;
        }
    }

    void SetState()
    {
    }

    /// <summary>
    /// Selected look: child labels become white and child sprites a 0.75 grey.
    /// GetComponentsInChildren also includes the button's own components.
    /// </summary>
    void SetButtonLabelColor(UIImageButton button)
    {
        UILabel[] foundLabels = button.gameObject.GetComponentsInChildren<UILabel>();
        UISprite[] foundSprites = button.gameObject.GetComponentsInChildren<UISprite>();
        
        Color[] newColors = new Color[foundLabels.Length];

        for (int i = 0; i < foundLabels.Length; ++i)
        {
            newColors[i] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            foundLabels[i].color = newColors[i];
        }

        newColors = new Color[foundSprites.Length];
        for (int i = 0; i < foundSprites.Length; ++i)
        {
            newColors[i] = new Color(0.75f, 0.75f, 0.75f, 1.0f);
            foundSprites[i].color = newColors[i];
        }
    }

    /// <summary>
    /// Normal look: labels become black and sprites full white.
    /// </summary>
    void ResetButtonLabelColor(UIImageButton button) 
    {
        UILabel[] foundLabels = button.gameObject.GetComponentsInChildren<UILabel>();
        UISprite[] foundSprites = button.gameObject.GetComponentsInChildren<UISprite>();

        Color[] newColors = new Color[foundLabels.Length];

        for (int i = 0; i < foundLabels.Length; ++i)
        {
            newColors[i] = new Color(0.0f, 0.0f, 0.0f, 1.0f);
            foundLabels[i].color = newColors[i];
        }

        newColors = new Color[foundSprites.Length];
        for (int i = 0; i < foundSprites.Length; ++i)
        {
            newColors[i] = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            foundSprites[i].color = newColors[i];
        }
    }
}
