using System;
using UnityEngine;

[Serializable]
public class AchievementController : MonoBehaviour
{
	/// <summary>
	/// Every achievement and badge, by id.
	/// </summary>
	public static Achievement[] achievements;

	public static Achievement GetAchievement(int id)
	{
		return AchievementController.achievements[id];
	}
}
