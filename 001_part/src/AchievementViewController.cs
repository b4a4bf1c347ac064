using System;
using UnityEngine;

/// <summary>
/// The achievements and missions panel.
/// </summary>
[Serializable]
public class AchievementViewController : MonoBehaviour
{
	public static AchievementViewController instance;

	/// <summary>
	/// Icons by thumbnailID.
	/// </summary>
	public Sprite[] icons;

	/// <summary>
	/// [0] stands in for achievements without a thumbnail.
	/// </summary>
	public Sprite[] genericIcons;

	[NonSerialized]
	public int selectedIndex = -1;

	public virtual void Awake()
	{
		AchievementViewController.instance = this;
	}

	public static void SetVisible(bool visible)
	{
		AchievementViewController.instance.gameObject.SetActive(visible);
	}

	public static void OnSelectItem(int listIndex)
	{
		AchievementViewController.instance.selectedIndex = listIndex;
	}

	public static Sprite GetIcon(int thumbnailID)
	{
		return AchievementViewController.instance.icons[thumbnailID];
	}

	/// <summary>
	/// The time left until the mission's expiration (a Unix time in seconds).
	/// </summary>
	public static string FormatExpiration(Achievement mission)
	{
		TimeSpan left = DateTimeOffset.FromUnixTimeSeconds(mission.expiration) - DateTimeOffset.UtcNow;
		if (left.Ticks <= 0)
		{
			return "Expired";
		}
		if (left.Days > 0)
		{
			return "Expires in " + left.Days + "d " + left.Hours + "h";
		}
		return "Expires in " + left.Hours + "h " + left.Minutes + "m";
	}
}
