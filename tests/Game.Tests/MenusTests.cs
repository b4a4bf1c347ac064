/*
 * Tests the lobby menu GUIs: the social tab bar, the tooltip, and the achievement and mission
 * entries. Each test starts from World.Reset and builds only the controllers its view reads. It
 * then drives the view through frames, clicks and timed fades, and reads back the World.Screen
 * draw list, static controller state and widget texts. Layout numbers follow a 1280 by 720 screen,
 * as the expected button rectangles show.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenusTests
{
	/// <summary>
	/// A language with two text groups: Mail holds the first two words and Friends the last three,
	/// which together give the five tab labels.
	/// </summary>
	static Language Lang(string name, params string[] words)
	{
		TextItem[] T(params string[] w) => w.Select(v => new TextItem { value = v }).ToArray();
		return World.Create<Language>(name, l => l.groups = new[] {
			new ScreenText { name = "Mail", text = T(words[0], words[1]) },
			new ScreenText { name = "Friends", text = T(words[2], words[3], words[4]) } });
	}

	/// <summary>
	/// A GameObject named after the component type, carrying that component.
	/// </summary>
	static T Make<T>() where T : Component { return new GameObject(typeof(T).Name).AddComponent<T>(); }

	[Fact]
	public void SocialMenuOpensOnTabsAndFades()
	{
		World.Reset();
		// An empty skin is installed for the GUI to draw with.
		GUIControl.TheSkin = ScriptableObject.CreateInstance<GUISkin>();
		NavMenuViewController.inMatch = false;
		ClientScript.clanName = "Wolves";
		Language en = Lang("English", "Profile", "Mail", "Friends", "Clan", "Leaderboard");
		Language de = Lang("Deutsch", "Profil", "Post", "Freunde", "Clan", "Rangliste");
		// English is the internal language and Deutsch the selected one, so the labels come out in
		// German.
		World.Create<LocalizationController>("Localization", c => { c.internalLanguage = en; c.language = de; c.languages = new[] { en, de }; });
		ClanController clan = World.Create<ClanController>("Clans");
		World.Create<AchievementViewController>("Achievements");
		// The nav menu's bottom area covers the lowest tenth of the screen, 72 of 720 px, which
		// getFooterHeight reports.
		SocialViewController social = World.Create<SocialViewController>("Social", c => c.navView =
			World.Create<NewNavMenu>("Nav", n => n.bottomArea = new ControlGroup { screenAnchor = new Rect(0f, 0.9f, 1f, 0.1f) }));
		SocialGUI view = World.Create<SocialGUI>("SocialGUI", v =>
		{
			v.controller = social;
			// The tab area is 4% of the screen height, 28.8 px at 720, and each of the five
			// buttons takes a fifth of the width, 256 px at 1280.
			v.area = new ControlGroup { screenAnchor = new Rect(0f, 0f, 1f, 0.04f) };
			v.tabBackground = new Label { screenAnchor = new Rect(0f, 0f, 1f, 1f) };
			v.tabButtons = Enumerable.Range(0, 5).Select(i => new global::Button { screenAnchor = new Rect(i * 0.2f, 0f, 0.2f, 1f) }).ToArray();
		});
		social.view = view;

		// Init (on wake): friends is the only active tab, the menu is hidden.
		Assert.Equal(new[] { false, false, true, false, false }, view.tabButtons.Select(b => b.active));
		Assert.Equal("friends", view.GetState());
		Assert.False(view.IsOpen());

		// Start localizes the tab labels in upper case; a clan member starts on the clan tab after login.
		World.RunFrames(1);
		Assert.Equal(new[] { "PROFIL", "POST", "FREUNDE", "CLAN", "RANGLISTE" }, view.tabButtons.Select(b => b.text));
		// After login with a clan name set, the lobby shows page 5, the clan page, and the
		// achievements view is hidden.
		view.OnLoggedIn();
		social.setHeaderState(string.Empty);
		Assert.Equal(5, LobbyController.tabIndex);
		Assert.True(clan.connected && LobbyController.visible && !AchievementViewController.instance.gameObject.activeSelf);
		World.RunSeconds(0.5f);
		// Half a second completes the fade-in to full alpha.
		Assert.Equal(1f, view.alpha);
		Assert.Contains("Button (1024,0,256,28.8) RANGLISTE", World.Screen);
		// The 28.8 px bar is reported as a header height of 28.
		Assert.Equal(28, social.getHeaderHeight());
		Assert.Equal(72, social.getFooterHeight());

		// Clicking a tab selects it and only it and opens its lobby page.
		int[] pages = { 2, 4, 1, 5, 3 };
		// The tabs in order (profile, mail, friends, clan, leaderboard) open lobby pages 2, 4, 1,
		// 5 and 3.
		for (int i = 0; i < 5; i++)
		{
			World.Click(view.tabButtons[i].text);
			World.RunFrames(1);
			Assert.Equal(pages[i], LobbyController.tabIndex);
			Assert.Equal(Enumerable.Range(0, 5).Select(j => j == i), view.tabButtons.Select(b => b.active));
		}
		Assert.Equal("leaderboard", view.GetState());

		// In a match the tab bar moves down and doubles in height.
		NavMenuViewController.inMatch = true;
		// In a match the bar starts at y 28.8 and is 57.6 tall, and the header height is 28.8 +
		// 57.6 = 86.4, reported as 86.
		World.RunFrames(1);
		Assert.Contains("Button (0,28.8,256,57.6) PROFIL", World.Screen);
		Assert.Equal(86, social.getHeaderHeight());
		// inMatch is cleared again so the rest of the test uses the lobby layout.
		NavMenuViewController.inMatch = false;

		// Hide fades out and hides the lobby panel.
		view.Hide();
		// Hide clears lobby visibility at once; the menu counts as closed only after the 0.5 s
		// fade, when nothing is drawn.
		Assert.False(LobbyController.visible);
		World.RunSeconds(0.5f);
		Assert.False(view.IsOpen());
		Assert.Empty(World.Screen);

		// Show with another state fades in on that tab; an unknown one keeps the current tab.
		view.Show("mail");
		// Showing "mail" opens lobby page 4; the unknown "store" keeps mail selected.
		Assert.Equal(4, LobbyController.tabIndex);
		view.Show("store");
		Assert.Equal("mail", view.GetState());
		Assert.True(view.tabButtons[1].active && view.IsOpen());
		// The clan name is static, so it is cleared for later tests.
		ClientScript.clanName = string.Empty;
	}

	[Fact]
	public void TooltipDrawsTheNavMenusCurrentTooltip()
	{
		World.Reset();
		NewNavMenu nav = World.Create<NewNavMenu>("Nav");
		World.Create<TooltipGUI>("Tooltip", t => t.menuGUI = nav);
		World.RunFrames(1);
		Assert.Empty(World.Screen);
		nav.currentTooltip = "Store";
		// With the mouse at (100, 700) on a 720-high screen, the 18 px box is drawn at y 2, which
		// is 720 - 700 - 18.
		Input.mousePosition = new Vector3(100f, 700f, 0f);
		World.RunFrames(1);
		Assert.Equal(new[] { "Box (100,2,35,18) Store" }, World.Screen);
	}

	/// <summary>
	/// An entry with every text and image slot filled and its button wired to OnClick, which the
	/// mission click needs.
	/// </summary>
	static UIAchievement Entry()
	{
		return World.Create<UIAchievement>("Entry", e =>
		{
			e.title = Make<Text>(); e.desc = Make<Text>(); e.points = Make<Text>(); e.reward = Make<Text>();
			e.innerThumb = Make<Image>(); e.badge = Make<Image>(); e.extraText = Make<Text>(); e.extraText2 = Make<Text>();
			e.button = Make<UnityEngine.UI.Button>();
			e.button.onClick.AddListener(e.OnClick);
		});
	}

	/// <summary>
	/// A rank with its points and the target value of each objective.
	/// </summary>
	static AchievementRank Rank(int points, params int[] values) { return new AchievementRank { points = points, objectiveValues = values }; }

	[Fact]
	public void AchievementAndMissionEntriesShowTheirData()
	{
		World.Reset();
		Sprite generic = new Sprite(), knife = new Sprite(), badge = new Sprite();
		World.Create<AchievementViewController>("Achievements", c => { c.genericIcons = new[] { generic }; c.icons = new[] { generic, knife, badge }; });
		World.Create<InventoryController>("Inventory", c => c.masterItemList = new[] { Make<ItemScript>(), Make<ItemScript>() });
		// Only master item 1 gets id 1; item 1 in itemList is the Golden Knife that the reward
		// line names.
		InventoryController.theInstance.masterItemList[1].id = 1;
		InventoryController.itemList = new[] { null, new InventoryItem { title = "Golden Knife" } };
		Achievement a = new Achievement
		{
			achievementName = "Knife Master", description = "Get &t knife kills", rewardCoins = 500, rewardItemID = 1, thumbnailID = 1,
			ranks = new[] { Rank(10, 5), Rank(20, 25), Rank(30, 100) }
		};

		UIAchievement entry = Entry();
		// Rank 1 fills "&t" with its value 25. The reward stays hidden while not completed, and
		// thumbnail 1 picks the knife icon.
		entry.FromAchievement(a, new PlayerAchievement { Rank = 1 });
		Assert.Equal(new[] { "Knife Master", "Get 25 knife kills" }, new[] { entry.title.text, entry.desc.text });
		Assert.False(entry.reward.gameObject.activeSelf);
		Assert.Same(knife, entry.innerThumb.sprite);

		// When completed, the description shows the top rank's 100 and the reward lists the coins
		// and then the item.
		entry.FromAchievement(a, new PlayerAchievement { IsCompleted = true, Rank = 1 });
		Assert.Equal("Get 100 knife kills", entry.desc.text);
		Assert.Equal("Reward: 500 Coins, Golden Knife", entry.reward.text);
		Assert.True(entry.reward.gameObject.activeSelf);

		// With no player record and rank index 1, the entry shows rank 1's value and points and is
		// marked fake.
		entry.FromAchievement(a, null, 1);
		Assert.Equal(new[] { "Get 25 knife kills", "20" }, new[] { entry.desc.text, entry.points.text });
		Assert.True(entry.fake);

		// A mission: time left, the badge of the achievement it awards; a click selects the entry.
		AchievementController.achievements = new[] { a, new Achievement { thumbnailID = 2 } };
		// An expiry of 26 h plus a minute from now reads "1d 2h". Badge 1 is achievement 1, whose
		// thumbnail 2 is the badge sprite.
		Achievement m = new Achievement { achievementName = "Weekend", rewardBadgeID = 1, expiration = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 26 * 3600 + 60 };
		entry.listIndex = 7;
		entry.FromMission(m);
		Assert.Equal(new[] { "Weekend", "Expires in 1d 2h" }, new[] { entry.title.text, entry.extraText.text });
		Assert.True(entry.badge.enabled);
		Assert.Same(badge, entry.badge.sprite);
		entry.button.onClick.Invoke();
		Assert.Equal(7, AchievementViewController.instance.selectedIndex);
	}

	[Fact]
	public void EntriesFallBackWithoutValuesIconRewardOrBadge()
	{
		World.Reset();
		Sprite generic = new Sprite();
		World.Create<AchievementViewController>("Achievements", c => c.genericIcons = new[] { generic });
		Achievement a = new Achievement { description = "Win &t rounds", ranks = new[] { Rank(10), Rank(20, 3) } };

		UIAchievement entry = Entry();
		// Rank 0 has no objective values, so the description falls back to "Something went wrong"
		// and the icon to the generic one.
		entry.FromAchievement(a, null, 0);
		Assert.Equal("Something went wrong", entry.desc.text);
		Assert.Same(generic, entry.innerThumb.sprite);
		Assert.True(entry.fake);
		// Rank 1 has a value, so the entry is not fake; with no reward coins or item the reward
		// stays hidden.
		entry.FromAchievement(a, null, 1);
		Assert.False(entry.fake || entry.reward.gameObject.activeSelf);

		// A mission with no expiry and no badge leaves the time text empty and turns off the badge
		// and the second text.
		entry.FromMission(new Achievement { achievementName = "Daily" });
		Assert.Equal(string.Empty, entry.extraText.text);
		Assert.False(entry.badge.enabled || entry.extraText2.enabled);
	}
}
