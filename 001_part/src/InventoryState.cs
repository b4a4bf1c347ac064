// Where an owned item is: equipped (or in the inventory).
public enum InventoryState
{
	Equipped
}
