/*
 * On click, steps the DLCMenu suit preview by incrementValue, which swapTextures wraps around.
 */
using UnityEngine;

public class ChangeSkinIncrement : MonoBehaviour
{
    public GameObject DLCMenu;
    public int incrementValue;


    void OnClick()
    {
        DLCMenu.GetComponent<DLCMenu>().swapTextures(incrementValue);
    }
}
