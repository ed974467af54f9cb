using UnityEngine;

/// <summary>
/// A manager for handling the behaviour of the level select screen
/// </summary>
public class LevelSelect : MonoBehaviour
{
	// Update is called once per frame
	void Update()
	{
		// Handle touches on iOS devices
		if( Input.touchCount == 1 && Input.touches[ 0 ].phase == TouchPhase.Began )
		{
			Vector2 touchPos = Input.touches[ 0 ].position;

			// Send a ray through the touched coordinates to access the GUI elements
			Ray touchRay = Camera.main.ScreenPointToRay( new Vector3( touchPos.x, touchPos.y, 0 ) );
			// We also need to know what was hit
			RaycastHit touchHit;

			// Valid raycast was produced?
			if( Physics.Raycast( touchRay, out touchHit ) == true )
			{
				// Send a message to the touched object that it was touched
				touchHit.collider.gameObject.SendMessage( "OnMouseDown" );
			}
		}
	}

	void OnGUI()
	{
		GUI.Label( new Rect( Screen.width / 2 - 50, Screen.height / 2, 100, 50 ), "Level Select" );
	}
}
