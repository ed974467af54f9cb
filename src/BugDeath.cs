/*
 * Handles a bug's death message. A zapper kill only marks the bug dead, and the bug is then
 * destroyed when it is disabled. Any other kill spawns biomass pickups, an optional effect and a
 * splatter sound, then destroys the bug or its parent, if destroying is enabled. The number of
 * pickups is random between minBiomassGenerated and maxBiomassGenerated, both included, and the
 * pickups ignore collisions with each other.
 */
using UnityEngine;

public class BugDeath : MonoBehaviour
{
	public GameObject[] objs;
	public GameObject m_effect;
	public bool m_destroyViaParent;

	public int minBiomassGenerated = 1;
	public int maxBiomassGenerated = 5;

    public bool BiomassEnabled
    {
        get { return m_enableBiomass; }
        set { m_enableBiomass = value; }
    }
    public bool EnableDestroyOnDeath
    {
        get { return m_enableDestroy; }
        set { m_enableDestroy = value; }
    }

    private bool m_dead = false;
    private bool m_enableBiomass = true;
    private bool m_enableDestroy = true;

	void OnDead(DamageInfo damageInfo)
	{
        // Zapper kills skip biomass, effect and sound here; destroying them is left to OnDisable
        // through m_dead.
        if (DamageInfo.DamageIsZapper(damageInfo.damageType))
        {
            m_dead = true;
        }
        else
        {
            CreateBiomass();
			if(m_effect != null)
			{
				Instantiate(m_effect, this.transform.position, this.transform.rotation);
			}

			GameManager.Instance.AudioManager.GetComponent<AudioManager>().Play("Default", "Bug Splatter", this.transform.position);

            if (m_enableDestroy)
            {
                // With m_destroyViaParent set, the whole parent hierarchy is removed; with no
                // parent it falls back to this object.
                if (m_destroyViaParent == true && transform.parent != null)
                    Destroy(this.transform.parent.gameObject);
                else
                    Destroy(this.gameObject);
            }
        }
	}

    void OnDisable()
    {
        // Only the zapper branch of OnDead sets m_dead, so only those bugs are destroyed here.
        if (m_dead)
        {
            if (m_destroyViaParent == true && transform.parent != null)
                Destroy(this.transform.parent.gameObject);
            else
                Destroy(this.gameObject);
        }
    }

    private void CreateBiomass()
    {
        if (!m_enableBiomass || objs == null || objs.Length == 0)
        {
            return;
        }

        // The int overload of Random.Range excludes its maximum, so the +1 makes
        // maxBiomassGenerated reachable: with 1 and 5 the count is 1 to 5.
        int numBiomass = Random.Range(minBiomassGenerated, maxBiomassGenerated + 1);
        GameObject[] listOfBiomass = new GameObject[numBiomass];
        for (int i = 0; i < numBiomass; ++i)
        {
            GameObject bioPrefab = objs[Random.Range(0, objs.Length)];
            listOfBiomass[i] = Instantiate(bioPrefab, transform.position, transform.rotation) as GameObject;
            // Each new piece is paired with every earlier one, so n pieces make n(n-1)/2
            // IgnoreCollision calls and no two pieces collide.
            for (int j = 0; j < i; ++j)
            {
                Physics.IgnoreCollision(listOfBiomass[i].collider, listOfBiomass[j].collider);
            }
        }
    }
}
