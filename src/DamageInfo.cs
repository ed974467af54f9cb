/*
 * Serializable damage payload sent with TakeDamage messages. It holds a type, an amount, a push
 * force and the attacking object, which Attack and DamageZone fill in at Awake.
 */
using UnityEngine;

[System.Serializable]
public class DamageInfo 
{
	public enum DamageType
	{
		Ant,
		FlyTrap,
		Frog,
		WebSpider,
		Explosion,
		Water,
		Bug,
		LadyBug,
		Fish,
		Knockback,
		Swatter_MK1,
		Swatter_MK2,
		Swatter_MK3,
		Zapper_MK1,
		Zapper_MK2,
		Zapper_MK3,
		None,
		Smash,
		Mosquito,
		FurrySpiderGrab,
        PillBug
	}
	
	/// <summary>
	/// None is the default for entries not set in the inspector.
	/// </summary>
	public DamageType damageType = DamageType.None;
	public int damageAmount;
	public Vector3 pushForce = Vector3.zero;
	[HideInInspector]
	public GameObject attackingObject;
    [HideInInspector]
    public bool allowDamage;

    /// <summary>
    /// Groups the three mark levels of each weapon family; for example, Swatter_MK2 counts as a
    /// swatter and Zapper_MK1 does not.
    /// </summary>
    public static bool DamageIsSwatter( DamageType type )
    {
        return type == DamageInfo.DamageType.Swatter_MK1 ||
               type == DamageInfo.DamageType.Swatter_MK2 ||
               type == DamageInfo.DamageType.Swatter_MK3;
    }

    public static bool DamageIsZapper( DamageType type )
    {
        return type == DamageInfo.DamageType.Zapper_MK1 ||
               type == DamageInfo.DamageType.Zapper_MK2 ||
               type == DamageInfo.DamageType.Zapper_MK3;
    }
}
