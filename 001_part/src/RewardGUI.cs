using System.Collections.Generic;
using UnityEngine;

// Queues and draws the reward popups (items, achievements, missions).
public class RewardGUI
{
	public static float rewardDisplayTime = 5f;
	public static GUIStyle textStyle;
	public static GUIStyle borderStyle;
	public static GUIStyle boxStyle;
	public static List<HUDReward> rewards = new List<HUDReward>();

	public static void AddReward(HUDReward reward)
	{
		rewards.Add(reward);
		// TODO(issue 10): draw the queued popups one after another for rewardDisplayTime each.
	}

	public static void ClearRewards()
	{
		rewards.Clear();
	}
}
