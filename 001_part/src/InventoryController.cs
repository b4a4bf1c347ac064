using System;
using UnityEngine;

[Serializable]
public class InventoryController : MonoBehaviour
{
	public static InventoryController theInstance;

	/// <summary>
	/// The item data, by item id; null for an item not known.
	/// </summary>
	public static InventoryItem[] itemList;

	// The equipped items and their state, by slot; 19-25 are the item bar.
	public static InventoryItem[] equipedItems;
	public static ItemData[] equippedItemData;

	/// <summary>
	/// The item prefabs, by item id.
	/// </summary>
	public ItemScript[] masterItemList;

	// Fills the scope at the lowest quality.
	public Texture blackTexture;
	public SpawnableObject genericSpawnable;
	public SpawnableObject genericObjective;

	public virtual void Awake()
	{
		InventoryController.theInstance = this;
	}

	// The state of an equipped item; null when it is not equipped.
	public static ItemData getEquippedItemData(int itemID)
	{
		for (int slot = 0; slot < equipedItems.Length; slot++)
			if (equipedItems[slot] != null && equipedItems[slot].id == itemID) return equippedItemData[slot];
		return null;
	}

	public static ItemType getSlotType(int slot)
	{
		return equipedItems[slot].itemType;
	}

	public virtual void downloadItem(InventoryItem item)
	{
		// TODO(issue 8): download the item's asset asynchronously and set item.downloadItemCompleted when done.
	}
}
