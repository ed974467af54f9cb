/*
 * Derives from AudioManager without adding or overriding any members.
 */
using UnityEngine;

public class FrogAudioManager : AudioManager
{

}
