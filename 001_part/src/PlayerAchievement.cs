using System;

/// <summary>
/// A player's progress in an achievement: the rank reached, and whether every rank is done.
/// </summary>
[Serializable]
public class PlayerAchievement
{
	public bool IsCompleted;

	public int Rank;
}
