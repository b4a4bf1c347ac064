using System;

[Serializable]
public class InventoryItem
{
	public string title;
}
