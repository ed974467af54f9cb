/*
 * Holds only a count-up sound clip assigned in the inspector.
 */
using UnityEngine;

public class LevelScoringOutput : MonoBehaviour 
{
    public AudioClip CountUpSound;
}
