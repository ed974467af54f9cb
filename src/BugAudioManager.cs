/*
 * Adds nothing to AudioManager, so all its behavior comes from the base class.
 */
using UnityEngine;

public class BugAudioManager : AudioManager
{
}
