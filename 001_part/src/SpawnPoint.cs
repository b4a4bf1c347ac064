using System;
using UnityEngine;

// A spawn location of a team in the level.
[Serializable]
public class SpawnPoint : MonoBehaviour
{
	public int priority;

	public static Transform getSpawnPoint(int index, int teamID)
	{
		// TODO(issue 8): the spawn point with that index for that team, or null.
		return null;
	}
}
