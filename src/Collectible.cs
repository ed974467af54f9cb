/*
 * A pickup that reacts only to the Player tag. With no handler set it applies itself at once;
 * otherwise it sends OnCollection to the handler, which must implement that message.
 */
using UnityEngine;

public class Collectible : MonoBehaviour 
{
    public enum Type
    {
        FlyEgg,
        Biomass
    }
    public Type m_type;

    public GameObject m_applyCollectionHandler;
    public int m_amount = 1;

    private bool m_collected;

    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag != "Player")
        {
            return;
        }

        if( m_applyCollectionHandler == null )
        {
            ApplyCollection();
        }
        else
        {
            m_applyCollectionHandler.SendMessage("OnCollection", this, SendMessageOptions.RequireReceiver);
        }
    }

    private void ApplyCollection()
    {
        // The flag stops a second trigger that arrives before the deferred Destroy from counting
        // the pickup twice.
        if (m_collected)
            return;
        m_collected = true;

        // FlyEgg adds m_amount eggs, and Biomass adjusts biomass by m_amount; each plays its own
        // sound at the pickup's position.
        switch (m_type)
        {
            case Type.FlyEgg:

                GameManager.Instance.AddFlyEggs(m_amount);
                GameManager.Instance.AudioManager.Play("Collect", "Fly Egg", transform.position);
                break;

            case Type.Biomass:
                GameManager.Instance.AdjustBiomass(m_amount);
                GameManager.Instance.AudioManager.Play("Collect", "Biomass", transform.position);
                break;
        }

        Destroy(gameObject);
    }
}
