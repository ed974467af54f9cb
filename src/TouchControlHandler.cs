/*
 * Turns multitouch input into movement and button states. Touches that start on the right half of
 * the screen are tested against the overlay's zap, jump and attack areas in that order. Each area
 * claims one finger until that finger is released. The first new touch on the left half becomes
 * the movement finger: its drag from the start point, reduced by the dead zone and clamped to a
 * maximum offset, gives a normalized -1 to 1 steer. Nothing is processed until Update has found a
 * LevelOverlay.
 */
using System;
using UnityEngine;

public class TouchControlHandler : MonoBehaviour {

	void Awake() {
		// Sets the drag limit from the starting sensitivity before any touch is read.
		CalcTouchMaxOffsets();
		winTouch = GetComponent<WindowsMultitouch>();
	}
	
	void Update () {
		if(overlay == null) {
			// The overlay is searched for every frame until it exists. The dead zone is then taken
			// off the drag limits once, because the overlay stays set afterwards.
			overlay = FindObjectOfType(typeof(LevelOverlay)) as LevelOverlay;
			if(overlay != null) {
				AdjustForDeadZone(ref maxTouchOffset.x);
				AdjustForDeadZone(ref maxTouchOffset.y);
			}
		}
	}
	
	public void ProcessTouchEvents(
		ref bool jumpPressed,
		ref bool attackPressed,
		ref bool firePressed,
		ref bool skipPressed,
		ref float verticalAim,
		ref float horizontalAim
		)
	{
		// Until an overlay exists, the ref arguments are left unchanged.
		if(overlay == null)
			return;
		ProcessFloatingControls(ref jumpPressed, ref attackPressed, ref firePressed, ref skipPressed);
		if(touchIdForMovement != TOUCH_NOT_FOUND) {
			overlay.UpdateMotionGUI(startMoveTouch, endMoveTouch, normalizedTouchCoords);					
		}
		Vector2 delta = endMoveTouch - startMoveTouch;
		// These are raw pixel drags from the touch start point, not the normalized values from
		// SetTouchControlMotion.
		verticalAim = delta.y;
		horizontalAim = delta.x;
	}
	
	private enum TouchActionType
	{
		Move,
		Jump,
		Attack,
		Fire,
		None
	}
	
	const float horizontalSwipeSensitivity = 2.0f;
	const float verticalSwipeSensitivity = 2.0f;
	public float m_touchSensitivityMinimum = 0.025f;
	public float m_touchSensitivityMaximum = 0.1f;
	
	const int TOUCH_NOT_FOUND = -1;
	
	/// <summary>
	/// Higher values shrink the drag needed for full deflection; see CalcTouchMaxOffsets.
	/// </summary>
	private float thumbstickSensitivity = 0.5f;
	/// <summary>
	/// Offsets within ±0.1 of zero count as no movement, and larger ones are pulled toward zero by
	/// 0.1.
	/// </summary>
	private float deadZone = 0.1f;
	private Vector2 startMoveTouch = Vector2.zero;
	private Vector2 endMoveTouch = Vector2.zero;
	private Vector2 maxTouchOffset = new Vector2(50.0f, 50.0f);
	private Vector2 normalizedTouchCoords = Vector2.zero;
	private Vector2 quickSwipe = Vector2.zero;
	private int touchIdForJump = TOUCH_NOT_FOUND;
	/// <summary>
	/// Each id holds the finger that claimed a control, or TOUCH_NOT_FOUND when the control is
	/// free.
	/// </summary>
	private int touchIdForMovement = TOUCH_NOT_FOUND;
	private int touchIdForAttack = TOUCH_NOT_FOUND;
	private int touchIdForZap = TOUCH_NOT_FOUND;
	private LevelOverlay overlay;
	
	private WindowsMultitouch winTouch;
	
	public Vector2 NormalizedTouchOffset
	{
		get { return normalizedTouchCoords; }
	}
	public Vector2 QuickSwipe
	{
		get { return quickSwipe; }
	}
	public Vector2 MaxTouchOffset
	{
		get { return maxTouchOffset; }
	}
	
	public float TouchSensitivity
	{
		get { return thumbstickSensitivity; }
		set {
			thumbstickSensitivity = value;
			CalcTouchMaxOffsets();
		}
	}
	
	void CalcTouchMaxOffsets()
	{
		// Sensitivity is inverted, so 1 gives the minimum fraction. For example, 0.5 gives a
		// fraction of 0.0625, which is 120 pixels on a screen 1920 wide.
		float screenWidthFraction = Mathf.Lerp( m_touchSensitivityMinimum, m_touchSensitivityMaximum, 1.0f - thumbstickSensitivity );

		float maxValue = Screen.width * screenWidthFraction;
		maxTouchOffset = new Vector2( maxValue, maxValue );
	}

	private TouchActionType GetTouchActionType(int fingerId)
	{
		if(touchIdForMovement == fingerId)
			return TouchActionType.Move;
		if(touchIdForJump == fingerId)
			return TouchActionType.Jump;
		if(touchIdForAttack == fingerId)
			return TouchActionType.Attack;
		if(touchIdForZap == fingerId)
			return TouchActionType.Fire;
		return TouchActionType.None;
	}

	private void ProcessFloatingControls(ref bool jumpPressed, ref bool attackPressed, ref bool firePressed, ref bool skipPressed)
	{
		Rect jumpArea = overlay.GetJumpArea();
		Rect attackArea = overlay.GetAttackArea();
		Rect zapArea = overlay.GetZapArea();
		float halfScreenWidth = Screen.width / 2.0f;
		int activeTouches = 0;

		for(int i = 0; i < winTouch.MaxNumTouches; i++) {
			if(winTouch.IsJustPressed(i)) {
				activeTouches++;
				Vector2 touchPos = winTouch.GetTouchPosition(i);
				// Y is flipped to GUI coordinates for the overlay rectangles; movement keeps the
				// raw touch position.
				Vector2 guiPos = new Vector2(touchPos.x, Screen.height - touchPos.y);
				if(touchPos.x > halfScreenWidth) {
					if(zapArea.Contains(guiPos)) {
						if(touchIdForZap == TOUCH_NOT_FOUND) {
							touchIdForZap = winTouch.GetTouchFingerID(i);
							firePressed = true;
						}
					}
					else if(jumpArea.Contains(guiPos)) {
						if(touchIdForJump == TOUCH_NOT_FOUND) {
							touchIdForJump = winTouch.GetTouchFingerID(i);
							jumpPressed = true;
						}
					}
					else if(attackArea.Contains(guiPos) && touchIdForAttack == TOUCH_NOT_FOUND) {
						touchIdForAttack = winTouch.GetTouchFingerID(i);
						attackPressed = true;
					}
				}
				else if(touchIdForMovement == TOUCH_NOT_FOUND) {
					touchIdForMovement = winTouch.GetTouchFingerID(i);
					startMoveTouch = touchPos;
					endMoveTouch = touchPos;
				}
			}
			else if(winTouch.IsDown(i)) {
				// Held touches are matched to their control by finger id, so a finger that slides
				// out of its area keeps its action.
				TouchActionType action = GetTouchActionType(winTouch.GetTouchFingerID(i));
				activeTouches++;
				Vector2 currentPos = winTouch.GetTouchPosition(i);
				switch(action) {
				case TouchActionType.Move:
					endMoveTouch = currentPos;
					Vector2 offset = currentPos - startMoveTouch;
					SetTouchControlMotion(offset);
					break;
				case TouchActionType.Jump:
					jumpPressed = true;
					break;
				case TouchActionType.Attack:
					attackPressed = true;
					break;
				case TouchActionType.Fire:
					firePressed = true;
					break;
				}
			}
		}

		if(touchIdForMovement != TOUCH_NOT_FOUND && winTouch.IsReleased(touchIdForMovement)) {
			touchIdForMovement = TOUCH_NOT_FOUND;
			// On release, steering and the drag return to zero and the finger slot is freed.
			SetTouchControlMotion(Vector2.zero);
			endMoveTouch = startMoveTouch;
			quickSwipe = Vector2.zero;
		}
		if(touchIdForAttack != TOUCH_NOT_FOUND && winTouch.IsReleased(touchIdForAttack)) {
			touchIdForAttack = TOUCH_NOT_FOUND;
			attackPressed = false;
		}
		if(touchIdForJump != TOUCH_NOT_FOUND && winTouch.IsReleased(touchIdForJump)) {
			touchIdForJump = TOUCH_NOT_FOUND;
			jumpPressed = false;
		}
		if(touchIdForZap != TOUCH_NOT_FOUND && winTouch.IsReleased(touchIdForZap)) {
			touchIdForZap = TOUCH_NOT_FOUND;
			firePressed = false;
		}

		// True whenever any touch began or is held in this call.
		skipPressed = activeTouches > 0;
	}

	private void SetTouchControlMotion( Vector2 offset )
	{
		AdjustForDeadZone( ref offset.x );
		AdjustForDeadZone( ref offset.y );
		offset.x = Mathf.Clamp( offset.x, -maxTouchOffset.x, maxTouchOffset.x );
		offset.y = Mathf.Clamp( offset.y, -maxTouchOffset.y, maxTouchOffset.y );
		// For example, with a limit of 120, an offset of 60.1 becomes 60 after the dead zone and
		// normalizes to 0.5.
		normalizedTouchCoords.x = offset.x / maxTouchOffset.x;
		normalizedTouchCoords.y = offset.y / maxTouchOffset.y;        
	}
	
	
	
	public void ResetTouches()
	{
		touchIdForAttack = TOUCH_NOT_FOUND;
		touchIdForZap = TOUCH_NOT_FOUND;
		touchIdForJump = TOUCH_NOT_FOUND;
		
		touchIdForMovement = TOUCH_NOT_FOUND;
		// The finger claims, the drag and the normalized steer are cleared.
		endMoveTouch = startMoveTouch;
		normalizedTouchCoords = Vector3.zero;
	}
	
	

	
	void AdjustForDeadZone(ref float moveVal)
	{
		// For example, 0.05 becomes 0, 0.5 becomes 0.4 and -0.3 becomes -0.2.
		if (moveVal > -deadZone && moveVal < deadZone)
		{
			moveVal = 0;
		}
		else if (moveVal < 0)
		{
			moveVal = moveVal + deadZone;
		}
		else
		{
			moveVal = moveVal - deadZone;
		}
	}	
}
