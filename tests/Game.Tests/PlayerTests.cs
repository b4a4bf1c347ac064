/*
 * Exercises the local PlayerController after a GameClient scene load: spawn protection, aiming and
 * zoom, weapon slots and reloads, chat and map keys, deployables, damage, voice commands, HUD
 * drawing, periodic cheat checks, camera views and animation events. The constructor puts every
 * shared static flag back to a fixed value, loads the scene and keeps the spawned player. Tests
 * drive input with the World key, axis and time calls. They read back RPCs through Sent, HUD lines
 * from World.Screen and log lines from World.Log. Other adds a second player for targeting, damage
 * and name tags to act on.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The local player in a match: the GameClient scene of the example host, spawned as the game server would. RPCs sent
// to the server are in NetworkView.sent.
public class PlayerTests
{
	readonly PlayerController player;

	public PlayerTests()
	{
		World.Reset();
		NetworkView.sent.Clear();
		// These statics outlive a test, so each one a test may flip is reset here; the yaw
		// arithmetic in the camera test assumes the sensitivity of 0.7.
		GameSettingsController.inverseLook = GameSettingsController.holdAimKey = GameSettingsController.hideChat = GameSettingsController.hideHUD = false;
		AnalyticsManager.speedHack1 = AnalyticsManager.ammoHack = false;
		GameSettingsController.mouseSensitivity = 0.7f;
		// Static like the fields above, so it is put back to a fixed past time.
		PlayerController.lastHitTime = -10f;
		// The LogMgr kept from the Loader scene.
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = System.Array.ConvertAll(new int[(int)LogCategory.Length], i => new ActiveLog("") { enabled = true }));
		// Scenes are registered before GameClient can load, and one frame lets the spawn run so
		// thePlayerController is set.
		Scenes.Register();
		World.LoadScene("GameClient");
		World.RunFrames(1);
		player = GameControllerScript.thePlayerController;
	}

	/// <summary>
	/// Arguments of each RPC with that name, joined by commas; an RPC sent with 0 and 1 reads
	/// "0,1".
	/// </summary>
	static string[] Sent(string command) { return NetworkView.sent.Where(s => s.name == command).Select(s => string.Join(",", s.args)).ToArray(); }

	// Input is read one second after the spawn.
	static void Ready() { World.RunSeconds(1.1f); NetworkView.sent.Clear(); }

	/// <summary>
	/// Holds the axis value for exactly one frame, then zeroes it so the input does not repeat.
	/// </summary>
	static void Frame(string axis, float value) { World.SetAxis(axis, value); World.RunFrames(1); World.SetAxis(axis, 0f); }

	// Another player, standing at that point, as the server's spawn of a remote player leaves it.
	static PlayerController Other(int team, Vector3 at)
	{
		// Made not controllable and tagged Player, like the local player.
		PlayerController other = World.Create<PlayerController>("Other", p => { p.tag = "Player"; p.isNotControllable = true; p.gameObject.AddComponent<NetworkPlayerScript>(); });
		other.transform.position = at;
		// Index 1 is this player, with id 1 to match the playerID set next; that id is what
		// reticleOverPlayerID later reports.
		ClientScript.players = new[] { ClientScript.player, new Player { id = 1, teamID = team, level = 5, networkPlayerController = other.networkPlayerScript } };
		other.networkPlayerScript.playerID = 1;
		// Team is set on both the network script and the controller; later tests change only the
		// controller's teamID and see the effect.
		other.networkPlayerScript.teamID = other.teamID = team;
		other.setPlayerName("Other");
		other.setClanName("RC");
		other.instantiateCharacter(0);
		return other;
	}

	[Fact]
	public void SpawnGivesABodyAMarkerNamesAndSpawnProtectionThatFiringEndsOnceAllowed()
	{
		Assert.True(player.enabled);
		Assert.Equal(player.transform, player.theCharacter.transform.parent);
		Assert.Equal(player.theCharacter.transform, player.hudObject.transform.parent);
		Assert.True(player.hudObject.isPlayerObject);
		Assert.Equal(("Player", "RC", "Player"), (player.playerName, player.clanName, player.gameObject.name));
		// Spawn protection starts at about six seconds.
		Assert.InRange(player.getInvincibleTimeRemaining(), 5.9f, 6f);

		// Firing in the first second keeps the protection; later it ends it.
		Assert.True(player.weaponsControllerScript.firePrimaryWeapon(false));
		Assert.True(player.isInvincible());
		World.RunSeconds(1.1f);
		World.Press(KeyCode.Mouse0);
		World.RunFrames(1);
		// Two rounds are counted: the direct fire call and the click.
		Assert.Equal(2, player.getPrimaryBulletCount());
		Assert.False(player.isInvincible());
	}

	[Fact]
	public void AimMovesTheReticleInItsLimitsMarksTheTargetAndZoomNarrowsTheView()
	{
		Ready();
		// Each reading first resets the view to yaw 180, pitch 0 and lets a frame pass, so every
		// Mouse Y frame starts from the same view.
		float Aim(float v) { player.theCharacter.setCameraRotaton(180f, 0f); World.RunFrames(1); Frame("Mouse Y", v); return player.targetPoint.y; }
		Assert.True(Aim(1f) > 1.7f);
		// Pitch is clamped: inputs of 1000 and 2000 give the same target height to one decimal.
		Assert.Equal(Aim(1000f), Aim(2000f), 1);
		GameSettingsController.inverseLook = true;
		// Inverted look turns the same upward input into a lower target.
		Assert.True(Aim(1f) < 1.5f);
		GameSettingsController.inverseLook = false;
		player.theCharacter.setCameraRotaton(180f, 0f);

		// Yaw 180 looks down -Z, so a teammate at z = -10 sits under the reticle; the aim ray
		// stops 0.25 short of its position, at -9.75.
		PlayerController mate = Other(0, new Vector3(0f, 0f, -10f));
		World.RunFrames(2);
		Assert.Equal(mate.transform, PlayerController.reticleOverTarget);
		Assert.True(PlayerController.reticleOverTeammate);
		Assert.Equal(-9.75f, player.targetPoint.z, 2);
		// Changing only the controller's team clears the teammate flag, and the target keeps
		// player id 1.
		mate.teamID = 1;
		World.RunFrames(1);
		Assert.False(PlayerController.reticleOverTeammate);
		Assert.Equal(1, PlayerController.reticleOverPlayerID);

		// A hip shot widens the spread, which settles again; shots aimed through the sights kick the view up.
		player.fireSpread = 30f;
		World.Press(KeyCode.Mouse0);
		World.RunFrames(1);
		Assert.True(player.spreadAmount > 30f);
		World.RunSeconds(1.5f);
		Assert.Equal(15f, player.spreadAmount);
		// Right click toggles the sights on. Half a second of held fire raises vertical recoil
		// above 1, and half a second after release it is 0 again, with the view zoomed below 45
		// degrees.
		World.Press(KeyCode.Mouse1);
		World.RunFrames(1);
		Assert.True(player.isIronSight());
		World.Hold(KeyCode.Mouse0);
		World.RunSeconds(0.5f);
		Assert.True(player.recoilV > 1f);
		World.Release(KeyCode.Mouse0);
		World.RunSeconds(0.5f);
		Assert.Equal(0f, player.recoilV);
		Assert.True(player.getPlayerCamera().fieldOfView < 45f);
		// A second right click turns the zoom off, and the field of view widens past 59 within 2
		// s.
		World.Press(KeyCode.Mouse1);
		World.RunSeconds(2f);
		Assert.False(player.isZooming());
		Assert.True(player.getPlayerCamera().fieldOfView > 59f);

		// Hold-to-aim zooms while the key is held.
		GameSettingsController.holdAimKey = true;
		World.Hold(KeyCode.Mouse1);
		World.RunFrames(2);
		Assert.True(player.isZooming());
		World.Release(KeyCode.Mouse1);
		World.RunFrames(2);
		Assert.False(player.isZooming());
	}

	[Fact]
	public void ReloadSwitchAndFireKeepEachSlotsAmmo()
	{
		Ready();
		WeaponsController weapons = player.weaponsControllerScript;
		// With a full clip R sends nothing; after one shot the same key sends ATTEMPT_RELOAD with
		// argument 0.
		World.Press(KeyCode.R);
		World.RunFrames(1);
		Assert.Empty(Sent("ATTEMPT_RELOAD"));
		World.Press(KeyCode.Mouse0);
		World.RunFrames(1);
		Assert.True(((Animation)player.theCharacter.GetComponent(typeof(Animation))).IsPlaying("fire"));
		// The server's answer starts the reload: the clip refills after its reload time.
		World.Press(KeyCode.R);
		World.RunFrames(1);
		Assert.Equal(new[] { "0" }, Sent("ATTEMPT_RELOAD"));
		Assert.True(!weapons.waitForReload && weapons.isReloadingPrimary());
		World.RunSeconds(2.1f);
		// The counter reads 0 once the clip is full again, so it counts rounds spent, not rounds
		// left.
		Assert.Equal(0, weapons.primaryAmmoCounter);

		// Fire and switch to slot 2 in the same frame; 0.7 s covers the switch. The new slot has
		// spent nothing, and switching back shows slot 0 still at its one spent round.
		World.RunSeconds(0.2f);
		World.Press(KeyCode.Mouse0);
		World.Press(KeyCode.Alpha2);
		World.RunSeconds(0.7f);
		Assert.Equal(new[] { "0,1" }, Sent("CHANGE_WEAPON"));
		Assert.Equal((1, 0), (player.weaponIndex, player.getPrimaryBulletCount()));
		// The wheel switches the weapon and leaves the camera.
		Frame("Mouse ScrollWheel", 1f);
		World.RunSeconds(0.7f);
		// The wheel's CHANGE_WEAPON is the second entry, since sent was not cleared.
		Assert.Equal("0,2", Sent("CHANGE_WEAPON")[1]);
		Assert.True(player.getCameraPrimaryPosition());
		World.Press(KeyCode.Alpha1);
		World.RunSeconds(0.7f);
		Assert.Equal((0, 1), (player.weaponIndex, player.getPrimaryBulletCount()));

		// Out of rounds, Reload clicks instead.
		weapons.primaryAmmoCounter = 30;
		// Single holds because the only ATTEMPT_RELOAD is still the earlier one; sent was never
		// cleared in between.
		weapons.primaryTotalAmmoCounter = 120;
		World.Press(KeyCode.R);
		World.RunFrames(1);
		Assert.Single(Sent("ATTEMPT_RELOAD"));
		Assert.Contains(weapons.primaryOutSound, player.theCharacter.soundEffectController.audioSource.played);
		// reloadImmediate refills the clip without waiting for any RPC.
		player.reloadImmediate();
		Assert.Equal(0, weapons.primaryAmmoCounter);
	}

	[Fact]
	public void TheMatchBeginShowsTheClockCountingDownAndTheScores()
	{
		World.RunSeconds(1f);
		string before = HUDCtrl.theInstance.matchTimerText.text;
		World.RunSeconds(1f);
		// The countdown moves the text lower in sort order, and an ordinal compare shows it
		// because the mm:ss text keeps the same shape.
		Assert.StartsWith("14:5", HUDCtrl.theInstance.matchTimerText.text);
		Assert.True(string.CompareOrdinal(HUDCtrl.theInstance.matchTimerText.text, before) < 0);
		Assert.Contains("Text Score 1: 0", World.Screen);
	}

	[Fact]
	public void ReturnOpensTheChatWhoseKeysAreNoGameInputAndMShowsAndHidesTheLargeMap()
	{
		Ready();
		// Return opens the chat input; the typed 2 and G go into the message, and their key
		// presses neither change weapon nor bring out a grenade.
		World.Press(KeyCode.Return);
		World.RunFrames(1);
		World.Type("2g");
		World.Press(KeyCode.Alpha2);
		World.Press(KeyCode.G);
		World.RunSeconds(0.2f);
		// The second Return sends the text and closes the input.
		World.Press(KeyCode.Return);
		World.RunSeconds(0.2f);
		Assert.Equal(new[] { "0,0,2g" }, Sent("CHAT_MESSAGE"));
		Assert.Empty(Sent("CHANGE_WEAPON"));
		Assert.Null(FirstPersonScript.theInstance.rightGun.GetComponentInChildren<Grenades>());
		Assert.False(HUDCtrl.theInstance.chatInput.gameObject.activeSelf);

		// M toggles the large map: one press adds its RawImage line, and the next removes it.
		World.Press(KeyCode.M);
		World.RunFrames(1);
		Assert.Contains("RawImage Large map: Minimap", World.Screen);
		World.Press(KeyCode.M);
		World.RunFrames(1);
		Assert.DoesNotContain("RawImage Large map: Minimap", World.Screen);
	}

	[Fact]
	public void UseItemChecksContextRangeAndSurfaceThenDeployObjectSpawnsAndWakesIt()
	{
		Ready();
		DeployableObject box = (DeployableObject)InventoryController.theInstance.masterItemList[3].spawnable;
		InventoryController.itemList[3].downloadItemCompleted = true;
		box.allowInfantry = false;
		// Neither attempt sends anything: the first with infantry barred, the second with
		// alwaysDeploy off and the target point where aiming left it.
		player.useItem(19);
		box.allowInfantry = true;
		box.alwaysDeploy = false;
		player.useItem(19);
		Assert.Empty(Sent("UTILITY_ITEM_USE"));

		// Within range, on a slope steeper than it sticks to, then on the ground.
		World.Create<BoxCollider>("Slope", b => { b.size = new Vector3(4f, 0.2f, 4f); b.transform.position = new Vector3(0f, 0f, -2f); b.transform.rotation = Quaternion.Euler(60f, 0f, 0f); });
		// The slope under the target is pitched 60 degrees, too steep for the box, so nothing is
		// sent.
		player.targetPoint = new Vector3(0f, 0f, -2f);
		player.useItem(19);
		Assert.Empty(Sent("UTILITY_ITEM_USE"));
		// Destroy takes effect at the end of the frame, so a frame runs before the next try, and
		// the target is set again after that frame.
		Object.Destroy(GameObject.Find("Slope"));
		World.RunFrames(1);
		player.targetPoint = new Vector3(0f, 0f, -2f);
		player.useItem(19);
		object[] use = NetworkView.sent.Single(s => s.name == "UTILITY_ITEM_USE").args;
		// Argument 1 is item 19, argument 2 is the 100 sent with it, argument 8 is -1, and
		// argument 3 is the placed position, within 1 cm of the target.
		Assert.Equal((19, 100, -1), ((int)use[1], (int)use[2], (int)use[8]));
		Assert.True(((Vector3)use[3] - new Vector3(0f, 0f, -2f)).magnitude < 0.01f);
		// A repeat use right away sends nothing more.
		player.useItem(19);
		Assert.Single(Sent("UTILITY_ITEM_USE"));

		// The confirmed ammo box is the user's, wakes, refills its clip and is used up.
		player.weaponsControllerScript.primaryAmmoCounter = 12;
		// Object 7 of item 3 for owner 0: the box is the local player's, wakes at health 100,
		// refills the 12 spent rounds to 0 and is gone a frame later.
		player.deployObject(7, 3, 0, new Vector3(0f, 0f, -2f), Quaternion.identity, -1);
		DynamicObject spawned = ClientScript.dynamicObjects[7];
		Assert.Equal((0, 0, 100, true), (spawned.owner, spawned.spawnable.ownerID, spawned.spawnable.health, spawned.spawnable.networkAwake));
		Assert.Equal(0, player.weaponsControllerScript.primaryAmmoCounter);
		World.RunFrames(1);
		// == null goes through Unity's overloaded equality, which counts a destroyed object as
		// null; Assert.Null would not.
		Assert.True(spawned.spawnable == null);
	}

	[Fact]
	public void DamageAppliesZonesTeamsProtectionAndBoostsAndTheKillZoneKills()
	{
		PlayerController other = Other(1, new Vector3(0f, 0f, -10f));
		// Inside the first six seconds, damage to the other player sends no PLAYER_HEALTH.
		other.applyPlayerDamage(30, "Collision_9", 0, 0);
		Assert.Empty(Sent("PLAYER_HEALTH"));
		World.RunSeconds(6.1f);
		NetworkView.sent.Clear();
		int shots = ClientScript.matchStats.shotsHit;
		other.applyPlayerDamage(30, "Collision_9", 0, 0);
		other.applyPlayerDamage(30, "Collision_1", 0, 5);
		player.setGunBoost(true);
		other.setArmorBoost(true);
		other.applyPlayerDamage(30, "Collision_2", 0, 5);
		// 30 damage becomes 90 on Collision_9 and 15 on Collision_1. It becomes 19 on Collision_2
		// with the shooter's gun boost and the target's armour boost. The last field is 7 for the
		// first hit and the passed 5 for the others.
		Assert.Equal(new[] { "90,0,1,0,7", "15,0,1,0,5", "19,0,1,0,5" }, Sent("PLAYER_HEALTH"));
		Assert.Equal(Time.time, player.hitMarkerTime);
		Assert.Equal(shots + 1, ClientScript.matchStats.shotsHit);

		other.teamID = 0;
		// A teammate takes no damage: the count stays at three.
		other.applyPlayerDamage(30, "Collision_9", 0, 0);
		Assert.Equal(3, Sent("PLAYER_HEALTH").Length);

		player.setGunBoost(false);
		// At y = -401 the kill zone sends 100000 damage with zeros in every other field.
		player.theCharacter.transform.position = new Vector3(0f, -401f, 0f);
		World.RunFrames(1);
		Assert.Equal("100000,0,0,0,0", Sent("PLAYER_HEALTH")[3]);
	}

	[Fact]
	public void VoiceCommSpeaksOncePerCooldownAndChatShowsOverThePlayer()
	{
		Ready();
		// With V held, a number key speaks. A second press in the next frame is inside the
		// cooldown and sends nothing; after 1.5 s the same key speaks again.
		World.Hold(KeyCode.V);
		World.Press(KeyCode.Alpha3);
		World.RunFrames(1);
		World.Press(KeyCode.Alpha3);
		World.RunFrames(1);
		Assert.Equal(new[] { "0,3,False" }, Sent("CHARACTER_SPEAK"));
		Assert.Equal(new[] { "speech1_3" }, player.theCharacter.soundEffectController.audioSource.played.Select(c => c.name));
		World.RunSeconds(1.5f);
		World.Press(KeyCode.Alpha3);
		World.RunFrames(1);
		Assert.Equal(2, Sent("CHARACTER_SPEAK").Length);
		World.Release(KeyCode.V);

		PlayerController other = Other(0, new Vector3(0f, 0f, -10f));
		World.RunFrames(1);
		// Chat from another player is drawn over it as a label inside a box.
		other.showChat("hello");
		World.RunFrames(1);
		Assert.Contains(World.Screen, s => s.StartsWith("Label") && s.EndsWith(" hello"));
		Assert.Contains(World.Screen, s => s.StartsWith("Box"));
	}

	[Fact]
	public void NameTagsReticleHitMarkerAndScopeAreDrawn()
	{
		Ready();
		// Before any target appears, the HUD draws four placeholder textures.
		Assert.Equal(4, World.Screen.Count(s => s.StartsWith("Texture") && s.EndsWith(" placeholder")));
		Other(0, new Vector3(0f, 0f, -10f));
		// Its clan is the local player's: the player list marks it so.
		Assert.True(ClientScript.players[1].isClan);
		player.hitMarker.name = "hit";
		player.noShootReticle.name = "noshoot";
		World.RunFrames(2);
		// The tag parts are the name, the level 5 from the player list, the clan and the bracketed
		// [Assault] label.
		foreach (string text in new[] { " Other", " (5)", " [RC]", " [Assault]" }) Assert.Contains(World.Screen, s => s.StartsWith("Label") && s.EndsWith(text));
		Assert.DoesNotContain(World.Log, l => l.StartsWith("Exception"));
		// The crosshair sits at the centre of the 1280x720 screen.
		Assert.Equal(new Vector3(640f, 360f, 0f), HUDCtrl.theInstance.crosshair.position);
		Assert.Contains(World.Screen, s => s.StartsWith("Texture") && s.EndsWith(" noshoot"));
		// Setting hitMarkerTime to now draws the hit marker on the next frame.
		player.hitMarkerTime = Time.time;
		World.RunFrames(1);
		Assert.Contains(World.Screen, s => s.StartsWith("Texture") && s.EndsWith(" hit"));

		player.weaponsControllerScript.scopeTexture = new Texture2D(1, 1) { name = "scope" };
		World.Press(KeyCode.Mouse1);
		World.RunFrames(1);
		// Aiming through the sights draws the scope over the whole screen.
		Assert.Contains("Texture (0,0,1280,720) scope", World.Screen);
	}

	[Fact]
	public void EveryThreeSecondsWeaponStatsSpeedAndAmmoAreChecked()
	{
		// A negative ammo counter is flagged somewhere between 17 s and 20 s, and the game is not
		// ended.
		player.weaponsControllerScript.primaryHUDTexture = new Texture2D(1, 1);
		player.weaponsControllerScript.primaryAmmoCounter = -1;
		World.RunSeconds(17f);
		Assert.DoesNotContain("Log: Data point 129 AmmoHack", World.Log);
		World.RunSeconds(3f);
		Assert.Contains("Log: Data point 129 AmmoHack", World.Log);
		Assert.False(World.QuitCalled);

		// Weapon move speed 5 against a maximum forward speed of 11 is flagged within 3 s as both
		// weapon stats and speed data points, and this time the game quits.
		player.weaponSlot[1].moveSpeed = 5f;
		player.theCharacter.motor.maxForwardSpeed = 11f;
		World.RunSeconds(3f);
		Assert.Contains("Log: Data point 114 WeaponStats3", World.Log);
		Assert.Contains("Log: Data point 105 SpeedHack1", World.Log);
		Assert.True(World.QuitCalled);
	}

	[Fact]
	public void CameraTogglesViewsTurnsWithTheMouseAndTheFieldOfViewFollows()
	{
		Ready();
		Transform camera = player.getPlayerCamera().transform;
		// In first person the camera sits at the head collider.
		Assert.Equal(player.theCharacter.headCollider.transform.position, camera.position);
		// C switches to the outside view: the camera moves past z = 2, the animation controller
		// stops being current, and the character's right hand holds the gun.
		World.Press(KeyCode.C);
		World.RunFrames(1);
		Assert.False(player.getCameraPrimaryPosition());
		Assert.True(camera.position.z > 2f);
		Assert.False(player.theCharacter.theAnimationController.isCurrentView);
		Assert.Equal(player.theCharacter.rightGun, player.getWeapon().transform.parent);

		Frame("Mouse X", 10f);
		// Yaw gain: 10 units of Mouse X at sensitivity 0.7 with a factor of 6 turn 42 degrees,
		// from 180 to 222, and the camera follows.
		Assert.Equal(180f + 10f * 0.7f * 6f, player.theCharacter.transform.eulerAngles.y, 2);
		Assert.Equal(player.theCharacter.transform.eulerAngles.y, camera.eulerAngles.y, 2);

		// Sprinting narrows the view to 50 degrees within 2 s.
		player.theCharacter.motor.isSprinting = true;
		World.RunSeconds(2f);
		Assert.Equal(50f, player.getPlayerCamera().fieldOfView, 0);
	}

	[Fact]
	public void WeaponAnimationEventsReachTheGunOwnerAndReleaseTheHeldDeployable()
	{
		Ready();
		GameObject arms = FirstPersonScript.theInstance.gameObject;
		GameObject model = player.getWeapon().renderers[0].gameObject;
		// Events sent to the first-person arms reach the gun owner: the throw event hides the
		// weapon model, and the show event brings it back.
		arms.SendMessage("throwGunEvent");
		Assert.False(model.activeSelf);
		arms.SendMessage("showGunEvent");
		Assert.True(model.activeSelf);

		DeployableObject box = (DeployableObject)InventoryController.theInstance.masterItemList[3].spawnable;
		box.consumableBehavior = null;
		// With deployAnimation on and no consumable behaviour, the object stays in the
		// first-person right hand until deployObjectEvent unparents it and puts it at the target.
		box.deployAnimation = true;
		player.deployObject(8, 3, 50, new Vector3(0f, 0f, -2f), Quaternion.identity, -1);
		SpawnableObject held = ClientScript.dynamicObjects[8].spawnable;
		Assert.Equal(FirstPersonScript.theInstance.rightGun, held.transform.parent);
		Assert.True(player.theCharacter.theAnimationController.isDeployingObject());
		arms.SendMessage("deployObjectEvent");
		Assert.Null(held.transform.parent);
		Assert.Equal(new Vector3(0f, 0f, -2f), held.transform.position);
	}
}
