// The store and inventory item lists by category (IInventoryView callbacks); no category is named.
public enum ItemCategory
{
}
