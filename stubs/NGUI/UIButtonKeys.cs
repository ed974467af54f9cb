// Stand-in for NGUI 2.x UIButtonKeys: keyboard/pad navigation; a key or a click moves the UI selection to the linked button.
using UnityEngine;

public class UIButtonKeys : MonoBehaviour
{
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;

	void OnKey(KeyCode key)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		switch (key)
		{
			case KeyCode.UpArrow: Select(selectOnUp); break;
			case KeyCode.DownArrow: Select(selectOnDown); break;
			case KeyCode.LeftArrow: Select(selectOnLeft); break;
			case KeyCode.RightArrow: Select(selectOnRight); break;
		}
	}

	void OnClick()
	{
		if (enabled) Select(selectOnClick);
	}

	static void Select(UIButtonKeys next)
	{
		if (next != null) UICamera.selectedObject = next.gameObject;
	}
}
