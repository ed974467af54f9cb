/*
 * Draws a help panel with the immediate-mode GUI every frame, explaining the sample scene, the
 * WASD movement keys and the red trigger that starts the cutscene.
 */
using UnityEngine;

public class BasicCharacterControllerGUI : MonoBehaviour
{
    private void OnGUI()
    {
        GUILayout.TextArea(
            "This is a small Sample Scene, showing how you might seamlessly transition from a Dynamic Gameplay camera into a cutscene.");
        GUILayout.Space(10);
        GUILayout.TextArea("W, A, S and D : Move Character.");
        GUILayout.TextArea("Move into the RED trigger volume to trigger the small sequence.");
    }
}
