/*
 * Holds a drop-down sprite, a label and scales; OnSelectionChange has an empty body.
 */
using UnityEngine;

public class DropDownSpriteLength : MonoBehaviour {

    public UISprite m_dropDownSprite;
    public UILabel m_dropDownLabel;
	public Vector3[] m_scales;
	
    public void OnSelectionChange()
    {

    }
}
