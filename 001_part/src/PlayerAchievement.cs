using System;

/// <summary>
/// A player's progress in an achievement: the rank reached, and whether every rank is done.
/// </summary>
[Serializable]
public class PlayerAchievement
{
	public Achievement achievement;

	public bool IsCompleted;

	public bool IsFailed;

	public int Rank;

	// Progress per objective.
	public int[] objectiveProgress;

	// The seconds left until the mission's expiration (a Unix time in seconds).
	public virtual float GetTimeRemaining()
	{
		return achievement.expiration - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	// The time ran out: the mission is failed on this client.
	public virtual void LocalFail()
	{
		IsFailed = true;
	}
}
