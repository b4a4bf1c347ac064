using System;
using System.Collections;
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
	public static InventoryItem[] equipedItems = new InventoryItem[0];
	public static ItemData[] equippedItemData = new ItemData[0];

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

	// The item's asset bundle, named after its object, comes from the mirror (or the cache); the item is ready once
	// it is in.
	public virtual void downloadItem(InventoryItem item)
	{
		if (!item.downloadItemCompleted) StartCoroutine(download(item));
	}

	private IEnumerator download(InventoryItem item)
	{
		WWW www = WWW.LoadFromCacheOrDownload(DynamicAssetController.s_baseURL + DynamicAssetController.platformPath + masterItemList[item.id].objectName + ".unity3d", 1);
		yield return www;
		if (www.error == null) item.downloadItemCompleted = true;
		else Debug.LogWarning("Item " + item.id + " not downloaded: " + www.error);
	}
}
