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
	// The weapon's stats as they were when it was made.
	private string signedStats;

	public virtual void Awake()
	{
		signedStats = weaponStats();
	}

	// False if the weapon's stats were tampered with.
	public virtual bool validateAntiHack()
	{
		return weaponStats() == signedStats;
	}

	private string weaponStats()
	{
		WeaponScript w = (WeaponScript)GetComponent(typeof(WeaponScript));
		return w ? w.type + "|" + w.zoom + "|" + w.moveSpeed + "|" + w.primaryRange + "|" + w.gunSpread + "|" + w.fireSpread + "|" + w.spreadSensitivity + "|" + w.recoilSensitivity : string.Empty;
	}

	public virtual InventoryItem getInventoryItem()
	{
		return InventoryController.itemList[this.id];
	}
}
