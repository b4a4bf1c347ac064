// The category of an inventory item.
public enum ItemType
{
	Boost,
	Consumable
}
