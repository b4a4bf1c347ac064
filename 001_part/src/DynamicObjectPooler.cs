using System;
using UnityEngine;

// Keeps pools of often spawned objects, such as character bodies.
[Serializable]
public class DynamicObjectPooler : MonoBehaviour
{
	public static GameObject SpawnPlayer(Vector3 position, Quaternion rotation)
	{
		// TODO(issue 8): take a character body from the pool (or instantiate one) at position/rotation.
		return null;
	}
}
