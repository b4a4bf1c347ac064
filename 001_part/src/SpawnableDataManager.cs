/// <summary>
/// Looks up an entry by index in InventoryController.itemList and returns it untyped, as object.
/// </summary>
public class SpawnableDataManager
{
	public static object GetItem(int itemID)
	{
		return InventoryController.itemList[itemID];
	}
}
