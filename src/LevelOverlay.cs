/*
 * Draws on-screen touch controls: a column of jump, swat and zap buttons on the right edge, and a
 * thumbstick where movement touches are reported. The object survives scene loads and draws
 * nothing in the Level Hub scene, while paused, or on non-touch platforms. UpdateMotionGUI records
 * touch positions and restarts a short countdown that LateUpdate advances, and the thumbstick is
 * drawn only until the countdown expires.
 */
using UnityEngine;

public class LevelOverlay : MonoBehaviour
{
	public Texture2D m_swatButtonTexture;
	public Texture2D m_zapButtonTexture;
	public Texture2D m_jumpButtonTexture;
	public Texture2D m_thumbstickTopTexture;
	public Texture2D m_thumbstickBaseTexture;

	public float m_buttonWidthPercentage = 20.0f;
	public float m_screenHeightPercentageBetweenActions = 0.0f;
	public float m_thumbstickWidthPercentage = 15.0f;

    private bool m_paused = false;
	private bool m_active = true;
	private Vector2 m_startMoveTouch = Vector2.zero;
	private Vector2 m_endMoveTouch = Vector2.zero;
	public float m_timeToRenderJoystick = 0.1f;
	private CountdownTimer m_renderThisFrame = new CountdownTimer();

void Start()
{
    DontDestroyOnLoad(gameObject);
}

    public void OnLevelWasLoaded(int level)
    {
		// Re-evaluated on each scene load; in the hub scene, all drawing is off.
		m_active = Application.loadedLevelName != "Level Hub";
    }

    public void OnGUI()
    {
        if (m_paused || !m_active || !UnityDefines.IsTouch)
        {
            return;
        }

		if (GameManager.Instance.HUDManager.HudState != HUDManager.HUDState.Ship) 
		{
			GUI.DrawTexture(GetJumpArea(), m_jumpButtonTexture);
		}

		if (GameManager.Instance.GetCurrentCharacterInfo ().HasSwatter && GameManager.Instance.HUDManager.HudState != HUDManager.HUDState.Ship) 
		{
			GUI.DrawTexture(GetAttackArea(), m_swatButtonTexture);
		}
		if (GameManager.Instance.GetCurrentCharacterInfo ().HasZapper) 
		{
			GUI.DrawTexture(GetZapArea(), m_zapButtonTexture);
		}

		if (!m_renderThisFrame.IsExpired()) 
		{
			if (m_thumbstickBaseTexture != null) 
			{
				// Touch positions measure y from the bottom of the screen, while GUI rectangles
				// measure it from the top, hence Screen.height - y.
				Vector2 localStart = new Vector2(m_startMoveTouch.x, Screen.height - m_startMoveTouch.y);

				// The base is drawn at its texture's pixel size, centred on the touch start; the
				// knob is sized from the screen width instead.
				Rect baseActionArea = new Rect(localStart.x - (m_thumbstickBaseTexture.width * 0.5f), localStart.y - (m_thumbstickBaseTexture.height * 0.5f),
				                               m_thumbstickBaseTexture.width, m_thumbstickBaseTexture.height);
				GUI.DrawTexture(baseActionArea, m_thumbstickBaseTexture);
			}

			if (m_thumbstickTopTexture != null) 
			{
				float size = Screen.width * m_thumbstickWidthPercentage * 0.01f;
				Vector2 localEnd = new Vector2(m_endMoveTouch.x, Screen.height - m_endMoveTouch.y);

				Rect topActionArea = new Rect(localEnd.x - size * 0.5f, localEnd.y - size * 0.5f, size, size);
				GUI.DrawTexture(topActionArea, m_thumbstickTopTexture);
			}
		}
    }

	void LateUpdate()
	{
		m_renderThisFrame.Run();
	}

	void OnPause()
	{
		m_paused = true;
	}

	void OnResume()
	{
		m_paused = false;
	}

	public void UpdateMotionGUI(Vector3 touchStart, Vector3 touchEnd, Vector3 normalizedOffset)
	{
		m_startMoveTouch = touchStart;	//	Platform independant - start
		m_endMoveTouch = touchEnd;		//	Platform independant - end

		// Each report keeps the thumbstick visible for another m_timeToRenderJoystick seconds, so
		// it vanishes shortly after reports stop.
		m_renderThisFrame.Init(m_timeToRenderJoystick);
	}

	public Rect GetJumpArea()
	{
		// Buttons are squares whose side is m_buttonWidthPercentage of the screen width. On a
		// screen 1000 px wide and 600 px tall at 20%, the side is 200 and jump sits at (800, 400).
		float height = (m_buttonWidthPercentage * 0.01f) * Screen.width;
		float width = height;

		return new Rect(Screen.width - width, Screen.height - height, width, height);
	}

	public Rect GetAttackArea()
	{
		float height = (m_buttonWidthPercentage * 0.01f) * Screen.width;
		float width = height;
		
		// Sits directly above jump, with a gap of m_screenHeightPercentageBetweenActions percent
		// of the screen height.
		return new Rect(Screen.width - width, Screen.height - (height * 2.0f) - (Screen.height * m_screenHeightPercentageBetweenActions * 0.01f), width, height);
	}

	public Rect GetZapArea()
	{
		// Zap takes the lowest free slot. That is the jump slot in the ship HUD, where jump is not
		// drawn, or the attack slot when there is no swatter; otherwise it gets a third slot above
		// attack.
		if(GameManager.Instance.HUDManager.HudState == HUDManager.HUDState.Ship)
		{
			return GetJumpArea();
		}
		else if(GameManager.Instance.GetCurrentCharacterInfo ().HasSwatter == false)
		{
			return GetAttackArea();
		}
		else
		{
			float height = (m_buttonWidthPercentage * 0.01f) * Screen.width;
			float width = height;
			// Three button heights plus two gaps place this slot above attack.
			float buttonDividedHeight = height * 3.0f + ((Screen.height * m_screenHeightPercentageBetweenActions * 0.01f) * 2);
			
			return new Rect(Screen.width - width, Screen.height - buttonDividedHeight, width, height);
		}
	}
}
