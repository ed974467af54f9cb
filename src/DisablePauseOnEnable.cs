/*
 * Turns off pausing in the game manager whenever this object is enabled.
 */
using UnityEngine;

public class DisablePauseOnEnable : MonoBehaviour 
{
    void OnEnable()
    {
        GameManager.Instance.AllowPause = false;
    }
}
