/*
 * The touches of this frame for TouchControlHandler, taken from Unity's Input.touches. Touches are
 * read by index (0 to MaxNumTouches - 1); release is asked by finger id, and a finger counts as
 * released once it has no touch that is down (ended, cancelled or gone).
 */
using UnityEngine;

public class WindowsMultitouch : MonoBehaviour
{
	public int MaxNumTouches
	{
		get { return Input.touchCount; }
	}

	public bool IsJustPressed( int index )
	{
		return Input.GetTouch( index ).phase == TouchPhase.Began;
	}

	public bool IsDown( int index )
	{
		TouchPhase phase = Input.GetTouch( index ).phase;
		return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
	}

	public Vector2 GetTouchPosition( int index )
	{
		return Input.GetTouch( index ).position;
	}

	public int GetTouchFingerID( int index )
	{
		return Input.GetTouch( index ).fingerId;
	}

	public bool IsReleased( int fingerId )
	{
		foreach( Touch touch in Input.touches )
		{
			if( touch.fingerId == fingerId && touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled )
			{
				return false;
			}
		}
		return true;
	}
}
