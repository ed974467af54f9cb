/*
 * Sets the player's zapper level from the submitted text through Convert.ToInt32, which throws on
 * non-numeric input.
 */
using UnityEngine;

public class InputZapperLevel : MonoBehaviour
{
    private void OnSubmit(string inputString)
    {
        int zapperLevel = System.Convert.ToInt32(inputString);
        GameManager.Instance.PlayerInfo.ZapperLevel = zapperLevel;
    }
}
