using System;
using UnityEngine;

// Keeps pools of often spawned objects, such as character bodies.
[Serializable]
public class DynamicObjectPooler : MonoBehaviour
{
	public static DynamicObjectPooler theInstance;

	// The character body prefab.
	public GameObject playerPrefab;

	public virtual void Awake()
	{
		theInstance = this;
	}

	// Nothing gives a body back to the pool, so each spawn makes a new one.
	public static GameObject SpawnPlayer(Vector3 position, Quaternion rotation)
	{
		return Instantiate(theInstance.playerPrefab, position, rotation);
	}
}
