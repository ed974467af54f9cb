/*
 * Acts as a trigger volume that feeds a sibling SpiderAI. While the player stays inside, it asks
 * the spider to strike and sets a flag. Each frame, if the spider is not stunned and the sibling
 * SpiderCollision reports contact, it asks the spider to bundle the player once and clears the
 * flag. Leaving the volume also clears the flag.
 */
using UnityEngine;

[AddComponentMenu("AI/Spider/Spidey Sense")]
public class SpideySense : MonoBehaviour 
{
    SpiderAI m_spider;
    SpiderCollision m_spider_collide_zak;
    bool zak_triggered_spider;
    
	void Start ()
    {
        if (transform.parent == null)
            return;
            
		m_spider = transform.parent.GetComponentInChildren<SpiderAI>();
        m_spider_collide_zak = transform.parent.GetComponentInChildren<SpiderCollision>();
        zak_triggered_spider = false; 
	}
	
	void Update()
    {
        if( !m_spider.Stunned && m_spider_collide_zak.zakCollidedWithSpider && zak_triggered_spider )
        {
            m_spider.BundleObjectWhenCollide();
            zak_triggered_spider = false; 
        }
		
	}
    
    void OnTriggerStay(Collider other)
    {
        // Check if it's the player
        if (other.tag == "Player" )
        {
            zak_triggered_spider = true; 
            m_spider.Strike(other.gameObject);
        }
    }
    
    void OnTriggerExit(Collider other)
    {
        // Check if it's the player
        if (other.tag == "Player")
        {            
            m_spider.TargetLost();
            zak_triggered_spider = false;
        }
    }
    
}
