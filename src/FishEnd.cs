/*
 * Ends the linked fish's chase when that fish's own object enters this trigger.
 */
using UnityEngine;

public class FishEnd : MonoBehaviour
{
    public Fish m_fish;

    void OnTriggerEnter(Collider other)
    {
        GameObject go = other.gameObject;
        if(m_fish != null && m_fish.gameObject == go)
        {
            m_fish.EndChase();
        }
    }
}
