using System;
using UnityEngine;

// A spawn location of a team in the level.
[Serializable]
public class SpawnPoint : MonoBehaviour
{
	public int priority;

	public int teamID;

	// The team's spawn points are counted in the level's order.
	public static Transform getSpawnPoint(int index, int teamID)
	{
		int i = 0;
		foreach (SpawnPoint point in FindObjectsOfType<SpawnPoint>())
			if (point.teamID == teamID && i++ == index) return point.transform;
		return null;
	}
}
