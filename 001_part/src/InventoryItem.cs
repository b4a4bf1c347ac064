using System;
using UnityEngine;

[Serializable]
public class InventoryItem
{
	public int id;
	public string title;
	public ItemType itemType;
	public int rarity;
	public Texture2D image;
	// The use range and the cooldown in seconds.
	public float stats_range;
	public float stats_reload;
	// A grenade: thrown from the item bar with the Throw key.
	public bool throwable;
	// Whether the item's asset download has finished.
	[NonSerialized]
	public bool downloadItemCompleted;

	public virtual bool isThrowable()
	{
		return throwable;
	}
}
