using System;
using System.Collections.Generic;

/// <summary>
/// An achievement or mission. A mission with an expiration (a Unix time in seconds) above 0 is
/// timed; rewardItemID and rewardBadgeID are -1 without an item or badge; thumbnailID 0 uses the
/// generic icon.
/// </summary>
[Serializable]
public class Achievement
{
	public int id;

	public AchievementType type;

	public AchievementLifetime lifetime;

	public string achievementName;

	/// <summary>
	/// The text of every rank; "&t" stands for the rank's first objective value.
	/// </summary>
	public string description;

	public AchievementRank[] ranks;

	public List<AchievementObjective> objectives;

	public int rewardCoins;

	public int rewardItemID = -1;

	public int rewardBadgeID = -1;

	public int thumbnailID;

	public long expiration;

	public virtual string GetDescription()
	{
		return this.description;
	}

	public virtual int GetPoints(int rank)
	{
		return this.ranks[rank].points;
	}

	/// <summary>
	/// The coins and the item, if any; "^0" stands for the item's title.
	/// </summary>
	public virtual string FormatReward()
	{
		string text = (this.rewardCoins > 0) ? (this.rewardCoins + " Coins") : string.Empty;
		if (this.rewardItemID > -1)
		{
			text += (text != string.Empty) ? ", ^0" : "^0";
		}
		return text;
	}
}
