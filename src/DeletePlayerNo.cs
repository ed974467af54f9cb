/*
 * Cancel button of the delete-player dialog: on click it hides the dialog and shows the main panel
 * and character background again.
 */
using UnityEngine;

public class DeletePlayerNo : MonoBehaviour {

	public GameObject deletePlayerPanel;
	public GameObject MainPanel;
	public GameObject CharacterPanelBG;


	void Start () {
	
	}
	
	void OnClick()
	{
        NGUITools.SetActive(MainPanel, true);
        NGUITools.SetActive(deletePlayerPanel, false);
        NGUITools.SetActive(CharacterPanelBG, true);
	}
	
	void Update () {
	
	}
}
