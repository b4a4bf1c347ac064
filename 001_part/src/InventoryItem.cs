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
	// Whether the item's asset download has finished.
	[NonSerialized]
	public bool downloadItemCompleted;

	public virtual bool isThrowable()
	{
		// TODO(issue 8): whether this is a grenade-type (thrown) item.
		return false;
	}
}
