/*
 * Starts the linked fish's chase when an object tagged Player enters this trigger.
 */
using UnityEngine;

public class FishTrigger : MonoBehaviour
{
    public Fish m_fish;

    void OnTriggerEnter(Collider collider)
    {
        string tag = collider.gameObject.tag;
        if(tag == "Player")
        {
            m_fish.StartChase();
        }
    }
}
