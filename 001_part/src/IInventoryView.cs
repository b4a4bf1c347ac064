/*
 * Callbacks an inventory view implements to receive loaded item lists, item details, mystery box
 * contents and previews. The two OnPreviewLoaded overloads separate lookup by item ID from lookup
 * by package name and category.
 */
using UnityEngine;


public interface IInventoryView  {
    void OnItemListLoaded(ItemCategory category, InventoryState location);
    void OnPackageItemListLoaded(string objectName, ItemCategory category);
    void OnItemInfoLoaded(ItemReference item);
    void OnMysteryBoxItemsLoaded(int itemID, int coins, int honors, int xp, ItemReference[] items);
    void OnMysteryBoxOpened(int itemID, int coins, int honors, int xp, ItemReference[] items);
    void OnEquippedItemsLoaded();

    void OnPreviewLoaded(int itemID, Texture image);
    void OnPreviewLoaded(string packageName, ItemCategory category, Texture image);
    void On3DPreviewLoaded(int itemID, Texture image);
}
