// The weapon classes. The HUD casts the value to an icon index, so the order is fixed.
public enum WeaponType
{
	Melee,
	SingleFire
}
