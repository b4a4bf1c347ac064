/*
 * Drives the in-match HUD through its static entry points and per-frame updates. The view's
 * widgets are read through the HUDCtrl singleton and the logic is called through the HUDController
 * singleton. Each test first calls Match, which resets the World and the static settings and
 * client fields that outlive a test, and builds the scene and the local player. It then opens,
 * begins and spawns the player in the client's order and runs frames so the HUD has drawn. Player
 * and Objective add more bodies and markers, and time moves only through World.RunFrames and
 * World.RunSeconds. Results are read from widgets, World.Screen, World.Log and NetworkView.sent.
 */
using System.Linq;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
	/// <summary>
	/// The HUD widgets that the assertions read; Hud below is the controller whose methods the
	/// tests call.
	/// </summary>
	static HUDCtrl View { get { return HUDCtrl.theInstance; } }
	static HUDController Hud { get { return HUDController.instance; } }
	/// <summary>
	/// Strips rich-text tags with a non-greedy match, so "&lt;color=#f00&gt;Bob&lt;/color&gt;"
	/// becomes "Bob" and text checks ignore colouring.
	/// </summary>
	static string Plain(string rich) { return Regex.Replace(rich, "<.*?>", ""); }
	/// <summary>
	/// An 8x8 texture that carries only a name, so icon checks can compare texture names rather
	/// than pixels.
	/// </summary>
	static Texture2D Tex(string name) { return new Texture2D(8, 8) { name = name }; }

	// The match: the HUD's scene, client, game controller, mode (5 minutes), camera and the local player (id 0, team 0, a rifle
	// with 30 rounds and 4 clips), opened, begun and spawned as the client does.
	static PlayerController Match(int teams = 2)
	{
		// World and every static flag below are reset first, because static fields outlive a test
		// and would otherwise carry settings from one fact into the next.
		World.Reset();
		InputMapper.LoadConfig(0);
		NavMenuViewController.inMatch = GameSettingsController.hideHUD = GameSettingsController.hideChat = GameSettingsController.displayFPS = false;
		GameControllerScript.showMap = GameControllerScript.hasRadar = false;
		NavMenuViewController.menuState = MenuState.None;
		GameSettingsController.rotateMinimap = ClientScript.gameStarted = ClientScript.isGameRanked = true;
		ClientScript.playerID = ClientScript.teamID = ClientScript.xp = ClientScript.currentxp = 0;
		// Set to -1, which is not a valid team or player index, so no team starts as defender and
		// no leader is known yet.
		ClientScript.defendingTeam = ClientScript.leader = -1;
		// The team arrays are sized by teams, so Match(0) gives an empty score array for
		// free-for-all; four player slots cover the ids 0 to 2 that the tests use.
		ClientScript.teamCount = teams; ClientScript.teamScore = new int[teams]; ClientScript.players = new Player[4];
		World.Create<LogMgr>("LogMgr");
		// Builds the HUD that the HUDCtrl and HUDController instances come from; it has to come
		// before Player, which clones the controller's marker prefab.
		HudScene.Create();
		World.Create<ClientScript>("Client"); World.Create<GameControllerScript>("GameController"); World.Create<InventoryViewController>("Inventory");
		GameControllerScript.gameModeController = World.Create<GameModeController>("Mode", m =>
		{
			// Two rounds, a score cap of 100 and a 300 s limit give the expected "ROUND 1/2",
			// "4:59" and score bars of score/100.
			m.gameMode = new GameMode { teams = teams, rounds = 2, maxScore = 100, timeLimit = 300 };
			m.mode = m.gameObject.AddComponent<ObjectiveBased_GameMode>();
		});
		World.Create<CameraControllerScript>("Camera", c => c.mainCamera = c.gameObject.AddComponent<Camera>());
		// thePlayerController is set before any frame runs, so the HUD's first update already
		// finds the local player.
		PlayerController me = GameControllerScript.thePlayerController = Player(0, 0, "Me", Vector3.zero);
		ClientScript.player = ClientScript.players[0];
		// One frame lets the new components start before inMatch is set and the match events are
		// raised.
		World.RunFrames(1);
		NavMenuViewController.inMatch = true;
		// The three events run in the client's order: open, begin, then the spawn of player 0 on
		// team 0 named Me.
		HUDController.OnMatchOpened(); HUDController.OnBeginGame(); HUDController.OnSpawnedPlayer(0, 0, 0, "Me");
		World.RunFrames(2);
		// Setup fails if any component logged an exception during those frames.
		Assert.DoesNotContain(World.Log, l => l.StartsWith("Exception"));
		return me;
	}

	// A player as PlayerController.instantiateCharacter leaves it: a body with its weapons and a marker from the HUD's prefab.
	static PlayerController Player(int id, int team, string name, Vector3 at)
	{
		// The network record lives in ClientScript.players[id]. Damage 100 reads as full health
		// ("100%", while 35 shows "35%"), and three equipment slots let tests fill
		// equipedItems[0].
		Player record = ClientScript.players[id] = new Player { id = id, playerName = name, teamID = team, damage = 100, equipedItems = new InventoryItem[3] };
		PlayerController player = World.Create<PlayerController>(name, p =>
		{
			p.firstPersonArm = new GameObject("Arm");
			p.maxHealth = 100; p.teamID = team; p.playerName = name;
			// The network script links back to both the record and the controller, so the HUD can
			// reach the player from either side.
			NetworkPlayerScript net = record.networkPlayerController = p.gameObject.AddComponent<NetworkPlayerScript>();
			net.playerID = id; net.teamID = team; net.thePlayerController = p;
			// The body is a separate object; its position is what the minimap, distance and
			// nameplate checks read.
			CharacterControllerScript body = p.theCharacter = new GameObject(name + " body").AddComponent<CharacterControllerScript>();
			body.myTransform = body.transform;
			body.transform.position = at;
			body.motor = body.gameObject.AddComponent<CharacterMotor>();
			body.cullingComponent = body.gameObject.AddComponent<CullingComponent>();
			body.headCollider = body.gameObject.AddComponent<SphereCollider>();
			body.gameObject.AddComponent<Animation>();
			WeaponsController weapons = body.gameObject.AddComponent<WeaponsController>();
			// initialize runs before the gun and counts are set; 30 rounds with 4 clips then show
			// as "30/" and "90".
			weapons.initialize(p);
			weapons.currentGun = body.gameObject.AddComponent<WeaponScript>();
			weapons.currentGun.type = WeaponType.SingleFire;
			weapons.primaryHUDTexture = Tex("rifle"); weapons.secondaryHUDTexture = null;
			weapons.primaryAmmoCount = 30; weapons.primaryClips = 4;
			p.weaponsControllerScript = weapons;
			// The marker is cloned from the HUD controller's own prefab under the body, so it
			// follows the body, and SetAsPlayer binds it to this player's network script.
			p.hudObject = Object.Instantiate(Hud.hudObjectPrefab, body.transform).GetComponent<HUDObject>();
			p.hudObject.SetAsPlayer(net);
		});
		// Points the player at the camera that Match created, which nameplate placement projects
		// through.
		player.setPlayerCamera(CameraControllerScript.theInstance.mainCamera);
		return player;
	}

	/// <summary>
	/// A capture point's marker. One transform serves as its main, primary and secondary anchor,
	/// and it has two named textures; at 20 m the on-screen marker shows "flag far". Its minimap
	/// icon's renderer takes the owning team's colour.
	/// </summary>
	static HUDObject Objective(string letter, Vector3 at)
	{
		return World.Create<HUDObject>("Flag " + letter, o =>
		{
			o.letter = letter; o.transform.position = at;
			o.theTransform = o.primaryTransform = o.secondaryTransform = o.transform;
			o.primaryTexture = Tex("flag far"); o.secondaryTexture = Tex("flag near");
			o.minimapTransform = new GameObject("icon").transform;
			o.mapObject = o.minimapTransform.gameObject.AddComponent<MeshRenderer>();
		});
	}

	[Fact]
	public void PlayerPanelShowsHealthAmmoWeaponsAndReload()
	{
		// With 30 rounds and 4 clips the panel expects 30 in the clip and 90 in reserve, the
		// Assault class, no armor and only the primary weapon slot.
		WeaponsController weapons = Match().weaponsControllerScript;
		Assert.Equal(new[] { "Me", "100%", "30/", "90" }, new[] { View.playerNameText.text, View.healthText.text, View.ammoText.text, View.ammoRemainText.text });
		Assert.Equal("Assault", View.classIcon.texture.name);
		Assert.False(View.armorText.gameObject.activeSelf);
		Assert.Equal("Rifle", View.weaponIcons[0].texture.name);
		Assert.False(View.weaponIcons[1].gameObject.activeSelf);

		// 10 rounds out of this clip, 40 in all, hit, and 0.8 s into a 2 s reload.
		weapons.primaryAmmoCounter = 10; weapons.primaryTotalAmmoCounter = 40;
		// The counters count rounds used: 10 of the 30 in the clip and 40 of the 120 in all leave
		// 20 in the clip and 60 in reserve. Damage 35 reads as 35%.
		ClientScript.players[0].damage = 35;
		weapons.reload();
		// 0.8 s into the 2 s reload fills the bar to 0.8 / 2 = 0.4.
		World.RunSeconds(0.8f);
		Assert.Equal(new[] { "35%", "20/", "60" }, new[] { View.healthText.text, View.ammoText.text, View.ammoRemainText.text });
		Assert.True(View.reloadBars[0].gameObject.activeSelf);
		Assert.Equal(0.4f, View.reloadBars[0].fillAmount, 0.05f);
		// 1.3 s more takes the reload to 2.1 s, past its end, before the weapon switch.
		World.RunSeconds(1.3f);

		// The knife, with the same counts as the rifle: "-" and no reserve. Back to the rifle, its own count.
		string[] rifle = { View.ammoText.text, View.ammoRemainText.text };
		// Only the gun type changes and the counters stay, so the melee display has to come from
		// the type, not the counts.
		weapons.currentGun.type = WeaponType.Melee;
		World.RunFrames(2);
		Assert.Equal(new[] { "-", "" }, new[] { View.ammoText.text, View.ammoRemainText.text });
		Assert.Equal("Knife", View.weaponIcons[0].texture.name);
		Assert.False(View.reloadBars[0].gameObject.activeSelf);
		weapons.currentGun.type = WeaponType.SingleFire;
		World.RunFrames(2);
		Assert.Equal(rifle, new[] { View.ammoText.text, View.ammoRemainText.text });
	}

	[Fact]
	public void MatchInfoShowsClockScoresRoundAndLeader()
	{
		Match();
		// The first frame after begin already shows 4:59 of the 300 s limit.
		Assert.Equal(new[] { "MATCH BEGUN!", "ROUND 1/2", "4:59" }, new[] { View.messageText.text, View.roundText.text, View.matchTimerText.text });
		// Moving the start back by 240.5 s leaves about 59 s of 300, drawn as "0:59" in red;
		// scores of 30 and 50 against the cap of 100 fill 0.3 and 0.5.
		GameControllerScript.gameModeController.mode.beginTime -= 240.5f;
		ClientScript.teamScore = new[] { 30, 50 };
		World.RunFrames(1);
		Assert.True(View.matchTimerText.text == "0:59" && View.matchTimerText.color == Color.red);
		Assert.Equal(new[] { "30", "50" }, View.scoreTexts.Select(t => t.text));
		Assert.Equal(new[] { 0.3f, 0.5f }, View.scoreBars.Select(b => b.fillAmount));
		// A planted bomb replaces the match clock with its own countdown: 45 s out, read one frame
		// later, shows "0:44".
		HUDController.OnPlantedBomb(Time.time + 45f);
		World.RunFrames(1);
		Assert.Equal("0:44", View.matchTimerText.text);

		// checkLeader names team 1, shown as Red, with its 50 kills, the higher of the two scores.
		Hud.checkLeader();
		Assert.Equal("Red is leading with 50 kills!", View.messageText.text);
		ClientScript.defendingTeam = 0;
		// The round label is rebuilt on spawn; with team 0 defending it reads "DEFENDING (R 1/2)"
		// once its tags are stripped.
		HUDController.OnSpawnedPlayer(0, 0, 0, "Me");
		Assert.Equal("DEFENDING (R 1/2)", Plain(View.roundText.text));
	}

	[Fact]
	public void KillFeedMedalsRewardsAndXP()
	{
		Match();
		// Bob is a full player on team 1; Alice is only a record, on team 0 with a streak of 5.
		Player(1, 1, "Bob", Vector3.one);
		Player bob = ClientScript.players[1];
		Player alice = ClientScript.players[2] = new Player { id = 2, playerName = "Alice", teamID = 0, streak = 5 };
		InventoryController.itemList = new InventoryItem[4];
		// Bob's first slot and item 3 of the item list are the same Rifle, which the feed shows
		// between the killer and the victim.
		bob.equipedItems[0] = InventoryController.itemList[3] = new InventoryItem { id = 3, title = "Rifle", rarity = 1, image = Tex("rifle icon") };
		// The kill writes two rows. Row 2 holds the kill line, with Bob's name opened by team 1's
		// hex colour, and row 3 says Alice's spree ended.
		HUDController.PrintConsoleMessage(bob, alice, 0);
		Assert.Equal("Bob [Rifle] Alice", Plain(View.killFeedRows[2].text));
		Assert.StartsWith(HUDController.ColorToHex(Hud.teamColors[1]) + "Bob", View.killFeedRows[2].text);
		Assert.Equal("Bob ended Alice's killing spree.", Plain(View.killFeedRows[3].text));

		HUDController.AddKill(0, 7, 1, -1, 0);
		Assert.Equal("HEADSHOT", View.medalText.text);
		// The second call replaces HEADSHOT with KILLING SPREE and puts two rifle rewards and a
		// streak of 5 on screen; the medal is hidden again within 3 s.
		HUDController.AddKill(0, 0, 5, 3, 2);
		World.RunFrames(1);
		Assert.Equal("KILLING SPREE", View.medalText.text);
		Assert.Contains(World.Screen, s => s.EndsWith(") RECEIVED 2 RIFLE!"));
		Assert.Contains(World.Screen, s => s.EndsWith(") KILL STREAK: 5"));
		World.RunSeconds(3f);
		Assert.False(View.medalText.gameObject.activeSelf);

		// Ranked: the XP is credited after 3 s and the shown XP counts up to it.
		Hud.showReward("Kill", 50, 0, GameControllerScript.nullPosition, false);
		// 3.1 s is just past the crediting delay, so xp already holds 50 while currentxp is still
		// between 1 and 49. One second later the label reaches "50 XP".
		World.RunSeconds(3.1f);
		Assert.Equal(50, ClientScript.xp);
		Assert.InRange(ClientScript.currentxp, 1, 49);
		World.RunSeconds(1f);
		Assert.Equal("50 XP", View.xpText.text);
	}

	[Fact]
	public void ActiveMissionsListTheirObjectivesAndACompletedOneNamesItsRewardItem()
	{
		Match();
		GameSettingsController.missionTracking = true;
		// The objective name "Heal ^c/^t" takes progress 2 and the rank's target 5, so the screen
		// shows "Heal 2/5".
		Achievement medic = new Achievement { id = 5, type = AchievementType.Mission, achievementName = "Medic", rewardCoins = 50, rewardItemID = 1,
			objectives = new System.Collections.Generic.List<AchievementObjective> { new AchievementObjective { name = "Heal ^c/^t" } },
			ranks = new[] { new AchievementRank { objectiveValues = new[] { 5 } } } };
		// An empty mission slot is left out.
		AchievementController.activeMissions.AddRange(new[] { null, new PlayerAchievement { achievement = medic, objectiveProgress = new[] { 2 } } });
		HUDController.UpdateActiveMissions(null, true);
		World.RunFrames(1);
		Assert.Contains(World.Screen, s => s.EndsWith(") Heal 2/5"));

		// Reward item 1 is the Medkit, so the reward line lists the 50 coins and then that item's
		// title.
		InventoryController.itemList = new[] { new InventoryItem(), new InventoryItem { title = "Medkit" } };
		HUDController.DisplayEarnedAchievement(medic, new PlayerAchievement { achievement = medic, IsCompleted = true });
		World.RunFrames(1);
		Assert.Equal("50 Coins, Medkit", RewardGUI.rewards.Last().text[2]);
		// Also checks that neither the null slot nor the completed display logged an exception.
		Assert.DoesNotContain(World.Log, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void MessagesAndChat()
	{
		Match();
		// The message is drawn in its given colour and is gone from the screen after 3 s.
		GameControllerScript.printMessage("Flag taken", Color.red);
		World.RunFrames(1);
		Assert.Contains("Text Message: Flag taken", World.Screen);
		Assert.Equal(Color.red, View.messageText.color);
		World.RunSeconds(3f);
		Assert.DoesNotContain("Text Message: Flag taken", World.Screen);

		// Open, type, Return: the line goes out on the channel and the input closes.
		int sent = NetworkView.sent.Count;
		// Opening chat focuses the input and makes IsChatActive true; sent holds the send count
		// from before typing, so the Escape case can check that nothing was added.
		Hud.SetChatTyping(true);
		Assert.True(View.chatInput.isFocused && HUDController.IsChatActive());
		World.Type("gg all");
		World.Press(KeyCode.Return);
		World.RunFrames(1);
		// The line goes out as CHAT_MESSAGE, whose arguments after the first are 0 and the typed
		// text.
		Assert.Equal("CHAT_MESSAGE", NetworkView.sent.Last().name);
		Assert.Equal(new object[] { 0, "gg all" }, NetworkView.sent.Last().args.Skip(1));
		Assert.False(View.chatInput.gameObject.activeSelf);

		// Escape cancels: nothing is sent and the draft is dropped.
		NetworkChatScript.theInstance.chatText = "draft";
		// A preset draft is set first, so the check below shows that Escape clears existing text
		// and not only what was typed.
		Hud.SetChatTyping(true);
		World.Type("oops");
		World.Press(KeyCode.Escape);
		World.RunFrames(1);
		// Only the Return message went out: sent + 1.
		Assert.Equal(sent + 1, NetworkView.sent.Count);
		Assert.True(NetworkChatScript.theInstance.chatText == "" && !View.chatInput.gameObject.activeSelf);

		// A team line from Bob is appended with its channel in brackets.
		Hud.AddChat(1, "Bob", "hi", Color.white, ChatMessageType.Team);
		Assert.EndsWith("[Team] Bob: hi", Plain(View.chatLogText.text));
		// Bob joins first, so the bubble found under the nameplate layer sits on his plate.
		Hud.OnPlayerJoined(1, 0, 1, 0, "Bob", "", 3);
		HUDController.ShowPlayerChat(1, "hi");
		Text bubble = View.nameplateLayer.GetComponentsInChildren<Text>(true).Single(t => t.name == "Bubble");
		Assert.True(bubble.gameObject.activeSelf && bubble.text == "hi");
	}

	[Fact]
	public void MapsMarkersAndNameplates()
	{
		PlayerController me = Match();
		// Mate is 10 m to the side on the local team and Foe is 30 m ahead on team 1; the flag is
		// 20 m ahead, held by Team2.
		PlayerController mate = Player(1, 0, "Mate", new Vector3(10f, 0f, 0f));
		PlayerController foe = Player(2, 1, "Foe", new Vector3(0f, 0f, 30f));
		ClientScript.players[1].isFriend = true;
		HUDObject flag = Objective("A", new Vector3(0f, 0f, 20f));
		flag.curTeam = ControllingTeam.Team2;
		Hud.OnPlayerJoined(1, 0, 0, 0, "Mate", "", 1);
		Hud.OnPlayerJoined(2, 0, 1, 0, "Foe", "Wolves", 1);
		World.RunFrames(2);
		// The own marker is green and the friend is in friendColor. ControllingTeam.Team2 maps to
		// teamColors[1], and the enemy's marker stays off.
		Assert.Equal(new Color(0f, 0.8f, 0f, 1f), me.hudObject.mapMaterial.color);
		Assert.Equal(Hud.friendColor, mate.hudObject.mapMaterial.color);
		Assert.Equal(Hud.teamColors[1], flag.mapMaterial.color);
		Assert.False(foe.hudObject.mapObject.enabled);

		// An enemy shows where it fired, for a few seconds, or always with radar.
		foe.networkPlayerScript.lastFire = Time.time;
		// A fresh shot shows the foe at its shot position, x = 5, rather than at its body at x =
		// 0. Four seconds later it is hidden again, and radar shows it regardless.
		foe.networkPlayerScript.lastFirePosition = new Vector3(5f, 0f, 30f);
		World.RunFrames(1);
		Assert.True(foe.hudObject.mapObject.enabled && foe.hudObject.minimapTransform.position.x == 5f);
		World.RunSeconds(4f);
		Assert.False(foe.hudObject.mapObject.enabled);
		GameControllerScript.hasRadar = true;
		World.RunFrames(1);
		Assert.True(foe.hudObject.mapObject.enabled);

		// The objective: its letter by the minimap, its marker on screen with the distance, the capture bar on the point.
		RawImage marker = View.objectivesPanel.GetComponentInChildren<RawImage>();
		// "Objective A: A" and the marker's "20m" come from the flag being 20 m from the player at
		// the origin.
		Assert.Contains("Text Objective A: A", World.Screen);
		Assert.True(marker.GetComponentInChildren<Text>().text == "20m" && marker.texture.name == "flag far");
		// Half progress with two players of team 1 and none of team 2 gives a half-filled bar and
		// "2 : 0".
		flag.progress = 0.5f; flag.team1Count = 2;
		HUDController.ShowProgress(flag);
		World.RunFrames(1);
		Assert.True(View.progressPanel.activeSelf && View.progressBar.fillAmount == 0.5f);
		Assert.Equal(new[] { "A", "2 : 0" }, new[] { View.progressLetter.text, View.progressCounts.text });

		// While showMap is on, the large map replaces the minimap.
		GameControllerScript.showMap = true;
		World.RunFrames(1);
		Assert.True(View.largeMapObject.gameObject.activeSelf && !View.minimapPanel.activeSelf);
		GameControllerScript.showMap = false;
		World.RunFrames(1);
		Assert.False(View.largeMapObject.gameObject.activeSelf);

		// Nameplates: a teammate near is shown over its head; an enemy only up close.
		Text[] plates = View.nameplateLayer.GetComponentsInChildren<Text>(true).Where(t => t.name.StartsWith("Nameplate")).ToArray();
		// plates[0] is Mate's, placed at the camera projection of a point 0.5 above his body at
		// (10, 0, 0); plates[1] is Foe's, hidden at 30 m.
		Assert.True(plates[0].gameObject.activeSelf);
		Assert.Equal(CameraControllerScript.theInstance.mainCamera.WorldToScreenPoint(new Vector3(10f, 0.5f, 0f)), plates[0].transform.position);
		Assert.False(plates[1].gameObject.activeSelf);
		// At 2 m Foe's plate shows, with his clan tag "[Wolves]" and in red.
		foe.theCharacter.transform.position = new Vector3(0f, 0f, 2f);
		World.RunFrames(1);
		Assert.True(plates[1].gameObject.activeSelf && plates[1].text == "[Wolves] Foe" && plates[1].color == Color.red);
	}

	[Fact]
	public void VehicleHudShowsTheFrameInAHelicopterAndHidesItOnExit()
	{
		PlayerController me = Match();
		WeaponsController rifle = me.weaponsControllerScript;
		OperableController heli = World.Create<OperableController>("Helicopter", o =>
		{
			o.seats = new[] { o.gameObject.AddComponent<OperableSeat>() };
			o.seats[0].playerController = me; o.seatsTaken = 1;
			o.operableBehavior = o.gameObject.AddComponent<HelicopterController>();
			((HelicopterController)o.operableBehavior).heloBody = o.transform;
			o.spawnable = o.gameObject.AddComponent<SpawnableObject>();
			o.spawnable.maxHealth = 200; o.spawnable.health = 150;
			o.transform.position = new Vector3(0f, 112.5f, 0f);
		});
		// The local player's weapons are swapped for the helicopter's own controller and are
		// restored at the end.
		WeaponsController guns = me.weaponsControllerScript = heli.gameObject.AddComponent<WeaponsController>();
		guns.primaryHUDTexture = guns.secondaryHUDTexture = Tex("gun");
		guns.primaryVehicleWeaponType = VehicleWeaponType.MainGun; guns.secondaryVehicleWeaponType = VehicleWeaponType.CoaxialMG;
		// The main gun with 10 rounds and 3 clips is expected to show as "30", and the coaxial MG
		// as "100 / 200".
		guns.primaryAmmoCount = 10; guns.secondaryAmmoCount = 100; guns.primaryClips = guns.secondaryClips = 3;
		HUDObject mark = Objective("", Vector3.zero);
		// The marker and the player share the operable, so the marker takes the own green and the
		// player's own map marker is hidden.
		mark.operable = me.operable = heli;
		// A target 250 m ahead and a hull at 112.5 m give range "250m" and height "112m".
		me.targetPoint = new Vector3(0f, 0f, 250f);
		World.RunFrames(1);
		Assert.True(Hud.vehicleHUDCanvas.enabled);
		Assert.Equal(new[] { "Main Gun", "Coaxial MG", "150 / 200", "30", "100 / 200", "250m", "112m" },
			new[] { Hud.priWeaponName.text, Hud.secWeaponName.text, Hud.armorText.text, Hud.priAmmoCount.text, Hud.secAmmoCount.text, Hud.rangeFinderText.text, Hud.heightText.text });
		Assert.Equal(0.707f, Hud.compass.uvRect.x, 3);
		Assert.True(Hud.altimeter.gameObject.activeSelf && Hud.gyroMask.gameObject.activeSelf);
		Assert.False(View.playerInfoPanel.activeSelf || me.hudObject.mapObject.enabled);
		Assert.Equal(new Color(0f, 0.8f, 0f, 1f), mark.mapMaterial.color);
		Assert.Contains("Text Armor: 150 / 200", World.Screen);

		// Leaving is only clearing operable and restoring the rifle controller; one frame later
		// the vehicle canvas is off and the player panel is back.
		me.operable = null;
		me.weaponsControllerScript = rifle;
		World.RunFrames(1);
		Assert.True(!Hud.vehicleHUDCanvas.enabled && View.playerInfoPanel.activeSelf);
	}

	[Fact]
	public void HudFollowsTheSettings()
	{
		Match();
		HUDObject flag = Objective("A", new Vector3(0f, 0f, 20f));
		// With rotateMinimap on, a camera turned 90° about y turns the flag's icon to 90°; with it
		// off, the icon stays at 0.
		CameraControllerScript.theInstance.mainCamera.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		World.RunFrames(2);
		Assert.Equal(90f, flag.minimapTransform.eulerAngles.y, 2);
		GameSettingsController.rotateMinimap = false;
		// hideHUD and hideChat hide the chat, minimap and player panels but leave the messages
		// panel.
		GameSettingsController.hideChat = GameSettingsController.hideHUD = true;
		World.RunFrames(1);
		Assert.Equal(0f, flag.minimapTransform.eulerAngles.y, 2);
		Assert.False(View.chatPanel.activeSelf || View.minimapPanel.activeSelf || View.playerInfoPanel.activeSelf);
		Assert.True(View.messagesPanel.activeSelf);

		GameSettingsController.hideHUD = false; GameSettingsController.displayFPS = true; GameSettingsController.hudScale = 1.5f;
		// Saving applies the 1.5 scale to the canvas; after just over a second an FPS line is on
		// screen.
		World.Create<GameSettingsController>("Settings").saveGameSettings();
		World.RunSeconds(1.1f);
		Assert.True(View.canvas.scaleFactor == 1.5f && HUDController.GetActualScale() == 1.5f);
		Assert.Contains(World.Screen, s => s.StartsWith("Text Stats: FPS: 3"));
	}

	[Fact]
	public void ReloadKeyTogglesTheHudAndTheListedObjectsTogether()
	{
		Match();
		GameObject trees = new GameObject("Trees");
		// The tester is given the trees object to switch along with the HUD.
		World.Create<PerformanceTester>("Tester", t => t.objects = new[] { trees });
		// Each press is checked in turn against on, off, on: the trees, the HUD object and the
		// "Clip: 30/" screen line all match.
		foreach (bool on in new[] { true, false, true })
		{
			World.Press(KeyCode.R);
			World.RunFrames(1);
			Assert.True(trees.activeSelf == on && View.gameObject.activeSelf == on);
			Assert.Equal(on, World.Screen.Contains("Text Clip: 30/"));
		}
	}

	[Fact]
	public void FreeForAllShowsOwnScoreAndAnnouncesOnlyANewLeader()
	{
		// With no teams, the score panel shows the local player's own score.
		Match(0);
		// Bob, on team -1 with 3 kills against the local player's 0, is announced as leader.
		Player(1, -1, "Bob", Vector3.one);
		ClientScript.players[1].score = ClientScript.players[1].kills = 3;
		Hud.checkLeader();
		Assert.Equal("Bob is the leader with 3 kills!", View.messageText.text);
		// A tie keeps the leader and says nothing.
		ClientScript.players[0].score = ClientScript.players[0].kills = 3;
		// A marker message is printed first, so it can be seen that the tie prints nothing.
		Hud.printMessage("-");
		Hud.checkLeader();
		Assert.Equal("-", View.messageText.text);
		ClientScript.players[0].score = ClientScript.players[0].kills = 4;
		Hud.checkLeader();
		World.RunFrames(1);
		Assert.Equal("You are the leader with 4 kills!", View.messageText.text);
		// 4 kills against the cap of 100 fill the first bar to 0.04, and the second score slot is
		// hidden.
		Assert.True(View.scoreTexts[0].text == "4" && View.scoreBars[0].fillAmount == 0.04f && !View.scoreTexts[1].gameObject.activeSelf);
	}
}
