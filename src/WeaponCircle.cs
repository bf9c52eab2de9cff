/*
 * One weapon damage type, with the types it is weaker and stronger to.
 */
using UnityEngine;
using System;

[Serializable]
public class WeaponCircle {
	public Weapon.DamageType	CurrentWeapon;
	public Weapon.DamageType	WeakerTo;
	public Weapon.DamageType	StrongerTo;

	public WeaponCircle() {

	}
}
