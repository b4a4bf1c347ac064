using System;

/// <summary>
/// One rank of an achievement: the values its objectives must reach and the points it gives.
/// </summary>
[Serializable]
public class AchievementRank
{
	public int[] objectiveValues;

	public int points;
}
