using System;
using System.Collections;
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

	public virtual ItemReference[] GetEquippedItems(EquipmentType type)
	{
		// TODO(issue 8): the items equipped in that group (item-bar slots or boosts); itemID -1 for an empty slot.
		return new ItemReference[0];
	}

	public virtual ItemReference GetItemReference(int itemID, InventoryState state)
	{
		// TODO(issue 8): the owned item reference of that item in that state, or null.
		return null;
	}

	public virtual IEnumerator LoadItemInfo(int itemID, ItemReference reference)
	{
		// TODO(issue 8): load the item's info (name, icon) from the server.
		yield break;
	}
}
