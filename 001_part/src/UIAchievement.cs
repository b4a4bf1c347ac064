/*
 * Fills one achievement or mission entry in the achievement list. The two FromAchievement
 * overloads pick a rank, fill title, description, points and reward, and choose an icon; the
 * three-argument one sets the rank directly and marks earlier-rank copies as fake. FromMission
 * fills the expiration text and reward badge instead. A click reports listIndex to the achievement
 * view.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class UIAchievement : MonoBehaviour
{
	public UnityEngine.UI.Button button;

	public Image background;

	public Image thumb;

	public Image innerThumb;

	public RawImage innerThumbRaw;

	public Text title;

	public GameObject completedBG;

	public GameObject completedTitle;

	public RawImage titleBG;

	public Image pointsIcon;

	public Text points;

	public Text desc;

	public Text reward;

	public ObjectiveContainer[] objectives;

	public Image badge;

	public Text extraText;

	public Text extraText2;

	public Sprite bgSprite;

	public Color textColor;

	[NonSerialized]
	public Achievement achievement;

	[NonSerialized]
	public int listIndex;

	[NonSerialized]
	private static string emptyString = string.Empty;

	[NonSerialized]
	public int itemRank;

	[NonSerialized]
	public bool fake;

	public UIAchievement()
	{
		this.textColor = Color.white;
	}

	/// <summary>
	/// Reports this entry's list position, so listIndex must match its place in the list.
	/// </summary>
	public virtual void OnClick()
	{
		AchievementViewController.OnSelectItem(this.listIndex);
	}

	/// <summary>
	/// Rank is 0 with no player progress, the last rank once completed, and the player's current
	/// rank otherwise. For example, a three-rank achievement that is completed shows rank 2.
	/// </summary>
	public virtual void FromAchievement(Achievement a, PlayerAchievement pa)
	{
		this.achievement = a;
		this.title.text = a.achievementName;
		int rank = 0;
		if (pa != null)
		{
			if (pa.IsCompleted)
			{
				rank = a.ranks.Length - 1;
			}
			else
			{
				rank = pa.Rank;
			}
		}
		this.itemRank = rank;
		// "&t" in the description is replaced with the first objective value for this rank; a rank
		// with no objective values gets the fixed fallback text instead.
		if (a.ranks[rank].objectiveValues.Length > 0)
		{
			this.desc.text = a.GetDescription().Replace("&t", a.ranks[rank].objectiveValues[0].ToString());
		}
		else
		{
			this.desc.text = "Something went wrong";
		}
		this.points.text = a.GetPoints(rank).ToString();
		// Reward text appears only for the final rank; every earlier rank shows none.
		if (this.itemRank == a.ranks.Length - 1)
		{
			this.reward.text = a.FormatReward();
		}
		else
		{
			this.reward.text = UIAchievement.emptyString;
		}
		// When there is reward text, "^0" is replaced with the title of the reward item, looked up
		// by rewardItemID in the master item list.
		if (a.rewardItemID > -1 && this.reward.text != UIAchievement.emptyString)
		{
			InventoryItem inventoryItem = InventoryController.theInstance.masterItemList[a.rewardItemID].getInventoryItem();
			if (inventoryItem != null)
			{
				this.reward.text = this.reward.text.Replace("^0", inventoryItem.title);
			}
		}
		if (this.reward.text != UIAchievement.emptyString)
		{
			this.reward.text = "Reward: " + this.reward.text;
		}
		// The reward label is hidden whenever it is empty.
		this.reward.gameObject.SetActive(this.reward.text != UIAchievement.emptyString);
		// A thumbnail id of 0 falls back to the first generic icon.
		if (a.thumbnailID != 0)
		{
			this.innerThumb.sprite = AchievementViewController.GetIcon(a.thumbnailID);
		}
		else
		{
			this.innerThumb.sprite = AchievementViewController.instance.genericIcons[0];
		}
		this.fake = false;
	}

	/// <summary>
	/// Uses the given rank instead of reading player progress; the rank must be a valid index into
	/// a.ranks.
	/// </summary>
	public virtual void FromAchievement(Achievement a, PlayerAchievement pa, int fromRank)
	{
		this.achievement = a;
		this.title.text = a.achievementName;
		this.itemRank = fromRank;
		if (a.ranks[fromRank].objectiveValues.Length > 0)
		{
			this.desc.text = a.GetDescription().Replace("&t", a.ranks[fromRank].objectiveValues[0].ToString());
		}
		else
		{
			this.desc.text = "Something went wrong";
		}
		this.points.text = a.GetPoints(fromRank).ToString();
		if (fromRank == a.ranks.Length - 1)
		{
			this.reward.text = a.FormatReward();
		}
		else
		{
			this.reward.text = UIAchievement.emptyString;
		}
		if (a.rewardItemID > -1 && this.reward.text != UIAchievement.emptyString)
		{
			InventoryItem inventoryItem = InventoryController.theInstance.masterItemList[a.rewardItemID].getInventoryItem();
			if (inventoryItem != null)
			{
				this.reward.text = this.reward.text.Replace("^0", inventoryItem.title);
			}
		}
		if (this.reward.text != UIAchievement.emptyString)
		{
			this.reward.text = "Reward: " + this.reward.text;
		}
		this.reward.gameObject.SetActive(this.reward.text != UIAchievement.emptyString);
		if (a.thumbnailID != 0)
		{
			this.innerThumb.sprite = AchievementViewController.GetIcon(a.thumbnailID);
		}
		else
		{
			this.innerThumb.sprite = AchievementViewController.instance.genericIcons[0];
		}
		// An entry counts as fake when it shows a rank below the final one of an achievement with
		// more than one rank, e.g. rank 0 or 1 of three.
		this.fake = (fromRank < a.ranks.Length - 1 && a.ranks.Length > 1);
	}

	/// <summary>
	/// Missions get expiration text only when expiration is positive; a reward badge id of -1 hides
	/// the badge, and otherwise the badge shows that achievement's icon.
	/// </summary>
	public virtual void FromMission(Achievement m)
	{
		this.achievement = m;
		this.title.text = m.achievementName;
		if (m.expiration > 0)
		{
			this.extraText.text = AchievementViewController.FormatExpiration(m);
		}
		else
		{
			this.extraText.text = UIAchievement.emptyString;
		}
		if (m.rewardBadgeID == -1)
		{
			this.badge.enabled = false;
		}
		else
		{
			this.badge.sprite = AchievementViewController.GetIcon(AchievementController.GetAchievement(m.rewardBadgeID).thumbnailID);
			this.badge.enabled = true;
		}
		this.extraText2.enabled = false;
	}

	public virtual void SetThumb(Sprite img)
	{
		this.thumb.sprite = img;
	}

	public virtual void SetInnerThumb(Sprite img)
	{
		this.innerThumb.sprite = img;
	}

	public virtual void SetInnerThumbRaw(Texture2D tex)
	{
		this.innerThumbRaw.texture = tex;
	}
}
