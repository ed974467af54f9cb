/*
 * Turns off pausing in the game manager whenever this object is enabled, and turns it back on when
 * the object is disabled or its scene is unloaded.
 */
using UnityEngine;

public class DisablePauseOnEnable : MonoBehaviour 
{
    void OnEnable()
    {
        GameManager.Instance.AllowPause = false;
    }

    void OnDisable()
    {
        GameManager.Instance.AllowPause = true;
    }
}
