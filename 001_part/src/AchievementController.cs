using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AchievementController : MonoBehaviour
{
	/// <summary>
	/// Every achievement and badge, by id.
	/// </summary>
	public static Achievement[] achievements;

	// The player's active missions.
	public static List<PlayerAchievement> activeMissions = new List<PlayerAchievement>();

	public static Achievement GetAchievement(int id)
	{
		return AchievementController.achievements[id];
	}
}
