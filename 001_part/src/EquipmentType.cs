// A group of equipped items: the boosts or the consumable bar.
public enum EquipmentType
{
	Boost,
	Consumable
}
