/*
 * Keeps a public flag that is true while an object tagged Player stays in this trigger and false
 * once it leaves, for other scripts to read.
 */
using UnityEngine;

public class SpiderCollision : MonoBehaviour {

    public bool zakCollidedWithSpider;

	// Use this for initialization
	void Start () {
        zakCollidedWithSpider = false;
	}
	
    void OnTriggerStay (Collider other)
    {

        if(other.tag == "Player")
        {
            zakCollidedWithSpider = true;
        
        }
    }

    void OnTriggerExit (Collider other)
    {
        if(other.tag == "Player")
        {
            zakCollidedWithSpider = false;
        }
    }

}
