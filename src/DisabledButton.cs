/*
 * Turns a menu button on or off: a disabled button takes no clicks and shows its disabled look.
 */

public static class DisabledButton
{
	public static void EnableDisableButton(UIImageButton button, bool enable)
	{
		button.isEnabled = enable;
	}
}
