using System.Collections.Generic;
using UnityEngine;

// Queues and draws the reward popups (items, achievements, missions), one after another, each for its timer
// (rewardDisplayTime when it has none). A component in the HUD's scene draws the shared queue.
public class RewardGUI : MonoBehaviour
{
	public static float rewardDisplayTime = 5f;
	public static GUIStyle textStyle;
	public static GUIStyle borderStyle;
	public static GUIStyle boxStyle;
	public static List<HUDReward> rewards = new List<HUDReward>();
	// When the first popup of the queue came up; -1 until it shows.
	private static float shownSince = -1f;

	public static void AddReward(HUDReward reward)
	{
		rewards.Add(reward);
	}

	public static void ClearRewards()
	{
		rewards.Clear();
		shownSince = -1f;
	}

	public virtual void OnGUI()
	{
		if (rewards.Count == 0) return;
		HUDReward reward = rewards[0];
		if (shownSince < 0f) shownSince = Time.time;
		if (Time.time - shownSince >= (reward.timer > 0f ? reward.timer : rewardDisplayTime))
		{
			rewards.RemoveAt(0);
			shownSince = -1f;
			return;
		}
		// The popups show with the HUD's rewards panel.
		HUDCtrl view = HUDCtrl.theInstance;
		if (!view.canvas.enabled || !view.rewardsPanel.activeInHierarchy) return;
		// The icon sits above the lines, centred in the upper third of the screen.
		Vector2 size = reward.useAspect ? 64f * reward.aspect : new Vector2(64f, 64f);
		Rect iconRect = new Rect((Screen.width - size.x) / 2f, Screen.height / 6f, size.x, size.y);
		if (!reward.noBackground) GUI.Box(iconRect, string.Empty, boxStyle);
		if (reward.image != null && reward.packed) GUI.DrawTextureWithTexCoords(iconRect, reward.image, reward.coords);
		else if (reward.image != null) GUI.DrawTexture(iconRect, reward.image);
		Rect lineRect = new Rect(0f, iconRect.yMax + 5f, Screen.width, 24f);
		for (int i = 0; i < reward.text.Length; i++)
		{
			// Lines without a colour of their own are white.
			GUI.color = reward.textColors[i].a > 0f ? reward.textColors[i] : Color.white;
			GUI.Label(lineRect, reward.text[i], textStyle);
			lineRect.y += lineRect.height;
		}
		GUI.color = Color.white;
	}
}
