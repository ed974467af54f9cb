/*
 * Weapon kinds a player can hold, with None for no weapon.
 */
using UnityEngine;

public class PlayerUtil
{
	public enum Weapon
	{
		None,
		Broom,
		FlySwatter,
		Zapper,
		Gas,
	};
};
