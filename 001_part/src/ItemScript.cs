using System;
using UnityEngine;

/// <summary>
/// An item's prefab script.
/// </summary>
[Serializable]
public class ItemScript : MonoBehaviour
{
	public int id;
	public string title;
	// The suffix of the deploy animation names.
	public string objectName;
	public SpawnableObject spawnable;

	// False if the weapon's stats were tampered with.
	public virtual bool validateAntiHack()
	{
		// TODO(issue 8): check the protected weapon stats against their signed values.
		return true;
	}

	public virtual InventoryItem getInventoryItem()
	{
		return InventoryController.itemList[this.id];
	}
}
