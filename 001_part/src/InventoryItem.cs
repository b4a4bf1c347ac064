using System;

[Serializable]
public class InventoryItem
{
}
