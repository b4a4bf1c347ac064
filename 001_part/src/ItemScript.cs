using System;
using UnityEngine;

/// <summary>
/// An item's prefab script.
/// </summary>
[Serializable]
public class ItemScript : MonoBehaviour
{
	public int id;

	public virtual InventoryItem getInventoryItem()
	{
		return InventoryController.itemList[this.id];
	}
}
