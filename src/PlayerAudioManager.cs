using UnityEngine;

/// <summary>
/// Place this on an object that wants to play audio
///  It is most useful if this is the AudioListener
/// </summary>
public class PlayerAudioManager : AudioManager
{	
}
