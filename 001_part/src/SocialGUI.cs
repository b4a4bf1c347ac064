/*
 * Drives the tabbed social panel: a row of tab buttons over a backdrop that fades in and out. The
 * states array and tabButtons share indices, so the selected index picks both a state name and a
 * button. Show and OnTabSelect update that selection and tell the controller which state to open,
 * while OnDraw positions the area differently inside a match. Init must run before any tab is
 * used, since it wires each button to OnTabSelect and sets the friends tab as the default.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SocialGUI : INavigable
{
	public SocialViewController controller;

	[NonSerialized]
	public string state;

	public ControlGroup area;

	public Label tabBackground;

	public Button[] tabButtons;

	[NonSerialized]
	public bool showAchievements;

	/// <summary>
	/// Same order as tabButtons and the labels in SetupLocalization, so index i names the state for
	/// button i.
	/// </summary>
	private string[] states;

	private int selectedState;

	public SocialGUI()
	{
		this.states = new string[]
		{
			"profile",
			"mail",
			"friends",
			"clan",
			"leaderboard"
		};
	}

	public override void OnStart()
	{
		this.SetupLocalization();
	}

	public override void OnUpdate()
	{
		if (this.showGUI)
		{
			this.area.Alpha(this.alpha);
		}
	}

	public override void OnDraw()
	{
		if (!this.showGUI || !GUIControl.TheSkin)
		{
			return;
		}
		// Darkens the whole screen at the current fade alpha unless achievements are being shown.
		if (!this.showAchievements)
		{
			GUI.color = new Color(0f, 0f, 0f, this.alpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), GUIControl.TheSkin.box.normal.background);
		}
		GUI.color = Color.white;
		// Inside a match the tab area moves down and grows taller than in the lobby.
		if (NavMenuViewController.IsInMatch())
		{
			this.area.screenAnchor.y = 0.04f;
			this.area.screenAnchor.height = 0.08f;
		}
		else
		{
			this.area.screenAnchor.y = 0f;
			this.area.screenAnchor.height = 0.04f;
		}
		this.area.Draw();
	}

	private void SetupLocalization()
	{
		this.tabButtons[0].text = Language.getText("Mail", "Profile").ToUpper();
		this.tabButtons[1].text = Language.getText("Mail", "Mail").ToUpper();
		this.tabButtons[2].text = Language.getText("Friends", "Friends").ToUpper();
		this.tabButtons[3].text = Language.getText("Friends", "Clan").ToUpper();
		this.tabButtons[4].text = Language.getText("Friends", "Leaderboard").ToUpper();
	}

	public override bool IsOpen()
	{
		return this.showGUI;
	}

	public override void Show()
	{
		this.StartCoroutine(Fade(true));
		this.controller.OnShow(this.state);
		this.showAchievements = false;
	}

	/// <summary>
	/// An empty state means the current one. If it is unchanged, the panel just fades in and
	/// reopens it; otherwise a matching state becomes selected. An unknown name leaves the
	/// selection as it was, and the current tab is re-selected.
	/// </summary>
	public override void Show(string _state)
	{
		this.showAchievements = false;
		if (_state == string.Empty)
		{
			_state = this.state;
		}
		if (this.state == _state)
		{
			this.StartCoroutine(Fade(true));
			this.controller.OnShow(this.state);
		}
		else
		{
			for (int i = 0; i < this.states.Length; i++)
			{
				if (this.states[i] == _state)
				{
					this.state = _state;
					this.selectedState = i;
					break;
				}
			}
			this.StartCoroutine(Fade(true));
			// Goes through OnTabSelect so the buttons' active flags and the controller are updated
			// together.
			this.OnTabSelect(this.tabButtons[this.selectedState]);
		}
	}

	public override void Hide()
	{
		this.StartCoroutine(Fade(false));
		this.controller.OnHide();
	}

	public override void Init()
	{
		this.area.Init();
		this.tabBackground.Init();
		this.area.AddChild(this.tabBackground);
		for (int i = 0; i < this.tabButtons.Length; i++)
		{
			this.tabButtons[i].Init();
			this.area.AddChild(this.tabButtons[i]);
			this.tabButtons[i].SetAction(new ButtonAction(this.OnTabSelect));
			this.tabButtons[i].active = false;
		}
		// The friends tab is the default selection until OnLoggedIn or Show changes it.
		this.tabButtons[2].active = true;
		this.selectedState = 2;
		this.state = this.states[2];
		this.showGUI = false;
	}

	public override string GetState()
	{
		return this.state;
	}

	public override void OnTabSelect(GUIControl c)
	{
		for (int i = 0; i < this.tabButtons.Length; i++)
		{
			this.tabButtons[i].active = false;
			// Every button is deactivated and only the one whose id matches is re-activated, so
			// exactly one tab is active when the id matches.
			if (c.id == this.tabButtons[i].id)
			{
				this.state = this.states[i];
				this.selectedState = i;
				this.tabButtons[i].active = true;
				this.controller.OnShow(this.states[i]);
			}
		}
	}

	public override void OnLoggedIn()
	{
		// A player with a non-empty clan name starts on the clan tab instead of friends; the
		// controller is not notified here.
		if (ClientScript.clanName != string.Empty)
		{
			this.tabButtons[2].active = false;
			this.tabButtons[3].active = true;
			this.selectedState = 3;
			this.state = this.states[3];
		}
	}
}
