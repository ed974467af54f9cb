using UnityEngine;

public class MenuButtonAction : MonoBehaviour
{
    private GameObject m_GameManager;
    // Use this for initialization

    private void Start()
    {
    }

    private void OnClick()
    {
        GameManager.Instance.Pause();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
