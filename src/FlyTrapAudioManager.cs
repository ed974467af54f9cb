/*
 * Adds no members, so it behaves exactly like the AudioManager component it extends.
 */
using UnityEngine;

public class FlyTrapAudioManager : AudioManager
{
}
