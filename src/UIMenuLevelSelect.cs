/*
 * On click, loads the named level-select scene and resumes the game through the game manager.
 */
using UnityEngine;

public class UIMenuLevelSelect : MonoBehaviour
{
    public string levelSelectSceneName;

    void OnClick()
    {
        Application.LoadLevel(levelSelectSceneName);
        GameManager.Instance.Resume();
    }
}
