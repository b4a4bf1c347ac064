/*
 * Turns a social tab state into a lobby tab index, shows the lobby and hides achievements, and
 * reports header and footer heights from the tab and menu layouts. The clan state also checks the
 * clan connection.
 */
using System;
using UnityEngine;

[Serializable]
public class SocialViewController : MonoBehaviour
{
	public SocialGUI view;

	public NewNavMenu navView;

	public SocialViewController() {}

	/// <summary>
	/// An unknown state leaves LobbyController.tabIndex unchanged but still shows the lobby.
	/// </summary>
	public virtual void OnShow(string state)
	{
		if (state == "profile")
		{
			LobbyController.tabIndex = 2;
		}
		else if (state == "mail")
		{
			LobbyController.tabIndex = 4;
		}
		else if (state == "friends")
		{
			LobbyController.tabIndex = 1;
		}
		else if (state == "clan")
		{
			LobbyController.tabIndex = 5;
			ClanController.theInstance.checkConnection();
		}
		else if (state == "leaderboard")
		{
			LobbyController.tabIndex = 3;
		}
		LobbyController.setVisible(true);
		AchievementViewController.SetVisible(false);
	}

	public virtual void OnHide()
	{
		LobbyController.setVisible(false);
		AchievementViewController.SetVisible(false);
	}

	public virtual void setHeaderState(string state)
	{
		this.view.Show(state);
	}

	/// <summary>
	/// The header ends at the bottom edge of the tab background.
	/// </summary>
	public virtual int getHeaderHeight()
	{
		return (int)this.view.tabBackground.GetAlignedPos().yMax;
	}

	public virtual int getFooterHeight()
	{
		return (int)this.navView.bottomArea.GetAlignedPos().height;
	}
}
