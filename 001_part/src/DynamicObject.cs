using System;

// A network-spawned object known to the client, kept in ClientScript.dynamicObjects by network id.
[Serializable]
public class DynamicObject
{
	public int id;
	public int owner;
	public InventoryItem item;
	public int health;
	public SpawnableObject spawnable;
}
