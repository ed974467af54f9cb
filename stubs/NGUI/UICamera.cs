// Stand-in for NGUI 2.x UICamera: the UI event camera; keeps the selected UI object and tells objects when they gain or lose the selection.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	static GameObject s_selected;

	public static GameObject selectedObject
	{
		get { return s_selected; }
		set
		{
			if (s_selected == value) return;
			GameObject old = s_selected;
			s_selected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}
}
