using System;
using UnityEngine;

// A vehicle players can spawn at; currentSpawn is the active one.
[Serializable]
public class MobileSpawnPoint : MonoBehaviour
{
	public static MobileSpawnPoint currentSpawn;
}
