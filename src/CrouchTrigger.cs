/*
 * Tells a collider entering the zone to crouch and one leaving it to stop; objects without
 * SetCrouching are ignored.
 */
using UnityEngine;

public class CrouchTrigger : MonoBehaviour
{
    void OnTriggerEnter( Collider other )
    {
        other.SendMessage( "SetCrouching", true, SendMessageOptions.DontRequireReceiver );
    }

    void OnTriggerExit( Collider other )
    {
        other.SendMessage( "SetCrouching", false, SendMessageOptions.DontRequireReceiver );
    }
}
