using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The inventory screen: the owned and equipped item references.
[Serializable]
public class InventoryViewController : MonoBehaviour
{
	public static InventoryViewController instance;

	public virtual void Awake()
	{
		instance = this;
	}

	// The item bar's slots (19-25) for consumables, the equipped boosts for boosts; itemID -1 for an empty slot.
	public virtual ItemReference[] GetEquippedItems(EquipmentType type)
	{
		List<ItemReference> items = new List<ItemReference>();
		for (int slot = 0; slot < InventoryController.equipedItems.Length; slot++)
		{
			InventoryItem item = InventoryController.equipedItems[slot];
			if (type == EquipmentType.Consumable ? slot >= 19 && slot <= 25 : item != null && item.itemType == ItemType.Boost)
				items.Add(item == null ? new ItemReference() : GetItemReference(item.id, InventoryState.Equipped));
		}
		return items.ToArray();
	}

	public virtual ItemReference GetItemReference(int itemID, InventoryState state)
	{
		foreach (InventoryItem item in InventoryController.equipedItems)
			if (item != null && item.id == itemID) return new ItemReference { itemID = itemID, itemName = item.title };
		return null;
	}

	// The item's info comes with the item list.
	public virtual IEnumerator LoadItemInfo(int itemID, ItemReference reference)
	{
		if (reference != null) reference.itemName = InventoryController.itemList[itemID].title;
		yield break;
	}
}
