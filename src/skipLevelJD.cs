/*
 * Shows or hides skipButton each time pause is pressed, polling GameManager's InputManager in
 * FixedUpdate; Start must run first to fetch that InputManager.
 */
using UnityEngine;

public class skipLevelJD : MonoBehaviour
{
	bool m_skipIsShowing = false;
	public GameObject skipButton;
	
	bool m_buttonPressed = false;
	
    InputManager inputManager;

    void Start()
    {
        inputManager = GameManager.Instance.InputManager;
    }

	void FixedUpdate()
	{
		
		if( m_buttonPressed == false ) 
		{
			//If the pause button has been pressed or not
			if ( inputManager.PausePressed == true ) {
				
				//Tells the code the case has changed
				m_buttonPressed = true;
				//If the skip button is not showing
				if( m_skipIsShowing == false ) {
					
					NGUITools.SetActive( skipButton , true );
					m_skipIsShowing = true;
				}
				else
				{
					NGUITools.SetActive( skipButton, false );
					m_skipIsShowing = false;					
				}
			}
		}
		else
		{
			// Waiting for release before accepting another press means holding pause down toggles
			// the button only once.
			if( inputManager.PauseReleased == true ) {
				
				m_buttonPressed = false;
			}
		}
						
	}
}
