using System;

// An item the player owns, as the inventory and store screens list it; itemID -1 is an empty slot.
[Serializable]
public class ItemReference
{
	public int itemID = -1;
	public string itemName = string.Empty;
}
