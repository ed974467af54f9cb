/*
 * Marks a platform the player can jump up through from below: the player's controller ignores
 * collision with it while rising into it.
 */
using UnityEngine;

public class OneWayPlatform : MonoBehaviour
{
}
