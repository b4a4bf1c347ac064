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

	/// <summary>
	/// The item prefabs, by item id.
	/// </summary>
	public ItemScript[] masterItemList;

	public virtual void Awake()
	{
		InventoryController.theInstance = this;
	}
}
