using System;
using System.Collections.Generic;
using UnityEngine;

// An object spawned over the network: a deployable, consumable, objective or vehicle.
[Serializable]
public class SpawnableObject : MonoBehaviour
{
	// The generic spawnables and objectives in the world.
	public static List<SpawnableObject> spawnables = new List<SpawnableObject>();

	public int maxHealth = 100;
	public ConsumableBehavior consumableBehavior;
	public string consumableScriptName = string.Empty;
	public string operableScriptName = string.Empty;
	[NonSerialized]
	public int id = -1;
	// -1 means no owner.
	[NonSerialized]
	public int ownerID = -1;
	[NonSerialized]
	public int itemID = -1;
	[NonSerialized]
	public int state;
	[NonSerialized]
	public int health;
	// The spawn time in seconds.
	[NonSerialized]
	public int timeAlive;
	// Initialised after its network spawn.
	[NonSerialized]
	public bool networkAwake;

	public static void addSpawnable(SpawnableObject spawnable)
	{
		spawnables.Add(spawnable);
	}

	public virtual string getOperableScriptName()
	{
		return operableScriptName;
	}

	public virtual void OnNetworkAwake()
	{
		OnNetworkAwake(false);
	}

	// A spawn that gave no health starts at full health.
	public virtual void OnNetworkAwake(bool deployed)
	{
		if (health <= 0) health = maxHealth;
		networkAwake = true;
	}

	// method is the gadget type of the damage, such as 9 for a grenade.
	public virtual void applyDamage(int damage, int method)
	{
		health -= damage;
	}

	public virtual void destroyObject()
	{
		Destroy(gameObject);
	}
}
