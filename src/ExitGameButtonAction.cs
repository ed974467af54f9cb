/*
 * Quits the application when the attached NGUI widget is clicked.
 */
using UnityEngine;

public class ExitGameButtonAction : MonoBehaviour
{
	void OnClick() {
		Application.Quit();
	}
}
