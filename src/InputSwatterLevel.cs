/*
 * Sets the player's swatter level from the submitted text through Convert.ToInt32, which throws on
 * non-numeric input.
 */
using UnityEngine;

public class InputSwatterLevel : MonoBehaviour
{
    private void OnSubmit(string inputString)
    {
        int swatterLevel = System.Convert.ToInt32(inputString);
        GameManager.Instance.PlayerInfo.SwatterLevel = swatterLevel;
    }
}
