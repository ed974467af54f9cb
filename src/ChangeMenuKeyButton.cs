/*
 * Rewires the navigation of this object's UIButtonKeys: SwapOutButtonKey sets the neighbour for
 * one direction to the entry of buttonSwitch at the given index.
 */
using UnityEngine;

public class ChangeMenuKeyButton : MonoBehaviour
{
    public enum ButtonDirection
    {
        Up = 0,
        Down,
        Left,
        Right,
    }
    public UIButtonKeys[] buttonSwitch;

    public void SwapOutButtonKey(ChangeMenuKeyButton.ButtonDirection direction, int index)
    {
        // index must lie within buttonSwitch, and only the field for the given direction changes.
        UIButtonKeys buttonKeys = GetComponent<UIButtonKeys>();
        if (direction == ButtonDirection.Up)
        {
            buttonKeys.selectOnUp = buttonSwitch[index];
        }
        if (direction == ButtonDirection.Down)
        {
            buttonKeys.selectOnDown = buttonSwitch[index];
        }
        if (direction == ButtonDirection.Left)
        {
            buttonKeys.selectOnLeft = buttonSwitch[index];
        }
        if (direction == ButtonDirection.Right)
        {
            buttonKeys.selectOnRight = buttonSwitch[index];
        }
    }
}
