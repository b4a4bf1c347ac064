/*
 * Tests the jeep in the client match scene: seating a player through OnOperate, the HUD marker and
 * the gunner's weapon frame, driving from the driver's input, leaving through the E key and the
 * ATTEMPT_EXIT message, asking for a vehicle spawn from the inventory, and damage. xUnit builds a
 * new instance for each test, so the constructor reloads GameClient every time, runs one frame,
 * takes the jeep's driver and gunner seats, and replaces its behaviour with a Recorder. Sent
 * network messages are read from NetworkView.sent by command name.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The jeep of the example host's match scene (a driver seat that hides the body, a gunner seat with a gun that shows
// it). Player.OnOperate is the game server's answer that seats a player; the scene's MatchSpawn confirms exits.
public class VehicleTests
{
	// Records the callbacks the jeep's controller gives its behaviour.
	class Recorder : VehicleController
	{
		public readonly List<string> calls = new List<string>();
		/// <summary>
		/// Each callback is stored as a string of seat name and flags, so tests compare whole call
		/// sequences.
		/// </summary>
		public override void OnEnter(OperableSeat seat, bool isMine) { calls.Add("enter " + seat.name + " " + isMine); }
		public override void OnExit(OperableSeat seat, bool isMine, bool driverBail) { calls.Add("exit " + seat.name + " " + isMine + " " + driverBail); }
		public override void OnDestruct(Vector3 velocity) { calls.Add("destruct"); }
	}

	readonly PlayerController player;
	readonly OperableController jeep;
	readonly OperableSeat driver, gunner;
	readonly Recorder behaviour;

	public VehicleTests()
	{
		World.Reset();
		GameSettingsController.mouseSensitivity = 0.7f;
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = System.Array.ConvertAll(new int[(int)LogCategory.Length], i => new ActiveLog("") { enabled = true }));
		Scenes.Register();
		World.LoadScene("GameClient");
		World.RunFrames(1);
		player = GameControllerScript.thePlayerController;
		jeep = GameObject.Find("Jeep").GetComponent<OperableController>();
		(driver, gunner) = (jeep.seats[0], jeep.seats[1]);
		behaviour = jeep.gameObject.AddComponent<Recorder>();
		// The recorder takes the jeep's stats before it becomes the jeep's behaviour.
		behaviour.updateStats(jeep.data);
		jeep.operableBehavior = behaviour;
	}

	/// <summary>
	/// Returns the arguments of every sent message with the given command, in sending order.
	/// </summary>
	static object[][] Sent(string command) { return NetworkView.sent.Where(s => s.name == command).Select(s => s.args).ToArray(); }

	// Input is read one second after the spawn; exit is allowed one second after getting in.
	void Drive() { player.OnOperate(jeep, driver); World.RunSeconds(1.1f); NetworkView.sent.Clear(); }

	[Fact]
	public void OperateSeatsThePlayerWithTheSeatsWeaponsCameraAndBody()
	{
		player.OnOperate(jeep, gunner);
		// In the gunner seat the player takes the seat's weapon, the camera follows the operator
		// trigger, and the body stays visible but without motor or head collider.
		Assert.Equal((player, 1, jeep), (gunner.playerController, jeep.seatsTaken, player.operable));
		Assert.Equal(gunner.weapon, player.weaponsControllerScript);
		Assert.Equal((gunner.weapon, player), (player.networkPlayerScript.theWeaponsController, gunner.weapon.owner));
		Assert.Equal(jeep.operatorTrigger.transform, CameraControllerScript.target);
		Assert.True(player.theCharacter.gameObject.activeSelf);
		Assert.False(player.theCharacter.motor.enabled || player.theCharacter.headCollider.enabled);
		Assert.Equal(new[] { "enter Gunner True" }, behaviour.calls);
		World.RunFrames(1);
		// One frame later the body has moved to the seat and the camera to the trigger.
		Assert.Equal(gunner.transform.position, player.theCharacter.transform.position);
		Assert.Equal(jeep.operatorTrigger.transform.position, CameraControllerScript.theInstance.transform.position);
		gunner.weapon.firePrimaryWeapon(false);
		// Firing the seat's weapon records the current time and the jeep's position as the last
		// fire.
		Assert.Equal((Time.time, jeep.transform.position), (jeep.getLastFireTime(), jeep.GetLastFirePosition()));

		// Moving to the driver's seat frees the gunner's; the driver's body is hidden and it has no weapons.
		player.OnOperate(jeep, driver);
		// Changing seats frees the gunner seat, so seatsTaken stays 1.
		Assert.Equal((null, player, 1), (gunner.playerController, driver.playerController, jeep.seatsTaken));
		Assert.False(player.theCharacter.gameObject.activeSelf);
		Assert.Null(player.weaponsControllerScript);
	}

	[Fact]
	public void TheJeepsMarkerIsAVehicleAndTheGunnersFrameShowsItsOneWeapon()
	{
		HUDObject marker = jeep.GetComponentInChildren<HUDObject>();
		player.OnOperate(jeep, gunner);
		World.RunFrames(1);
		Assert.Equal(new Color(0f, 0.8f, 0f, 1f), marker.mapMaterial.color);
		HUDController hud = HUDController.instance;
		// The gunner seat has one weapon with 100 of 200 rounds, so the secondary weapon name is
		// hidden.
		Assert.Equal(("Coaxial MG", "100 / 200", false), (hud.priWeaponName.text, hud.priAmmoCount.text, hud.secWeaponName.gameObject.activeSelf));
	}

	[Fact]
	public void TheDriversInputDrivesTheJeepAndThePlayerMovesAtItsSpeed()
	{
		Drive();
		World.Hold(KeyCode.W);
		World.RunSeconds(1f);
		// One second of W moves the jeep from the origin line at x 3 to z 10, a speed of 10 units
		// per second; rounding to three decimals absorbs float drift.
		Assert.Equal((3f, 10f), (jeep.transform.position.x, Mathf.Round(jeep.transform.position.z * 1000f) / 1000f));
		Assert.Equal(10f, jeep.velocity.z, 3);
		Assert.Equal(jeep.velocity, player.speed);
		Assert.Equal(driver.transform.position, player.theCharacter.transform.position);

		// It turns toward where the driver looks, at its turn speed, only while driving.
		World.Release(KeyCode.W);
		World.SetAxis("Mouse X", 20f);
		World.RunFrames(1);
		World.SetAxis("Mouse X", 0f);
		World.RunSeconds(0.5f);
		// Mouse movement without W leaves the jeep's yaw at 0 and the player's speed at zero.
		Assert.Equal(0f, jeep.transform.eulerAngles.y, 3);
		Assert.Equal(Vector3.zero, player.speed);
		World.Hold(KeyCode.W);
		World.RunSeconds(0.5f);
		// With W held, the jeep reaches 30 degrees of yaw after half a second.
		Assert.Equal(30f, jeep.transform.eulerAngles.y, 1);

		// A passenger's keys do not drive it.
		player.OnOperate(jeep, gunner);
		World.RunSeconds(0.5f);
		// Once the player moves to the gunner seat, the still held W no longer moves the jeep.
		Assert.Equal(Vector3.zero, jeep.velocity);
	}

	[Fact]
	public void PerformActionLeavesBesideTheSeatAndRestoresThePlayer()
	{
		Drive();
		// In the jeep the player counts for no capture zone; out of it, for Alpha's, in which the body stands.
		Assert.Empty(GameModeController.objectives[0].getRegistrationList(0));
		World.Press(KeyCode.E);
		World.RunFrames(1);
		object[] exit = Sent("ATTEMPT_EXIT").Single();
		// The exit message carries player 0, the exit point beside the seat, the vector (3, 0, 0),
		// the rotation and a bail flag that is false on the ground.
		Assert.Equal(new object[] { 0, new Vector3(0.5f, 0f, 0.3f), new Vector3(3f, 0f, 0f), Quaternion.identity, false }, exit);
		Assert.Equal((null, 0, null), (driver.playerController, jeep.seatsTaken, player.operable));
		Assert.Equal(new[] { "enter Driver True", "exit Driver True False" }, behaviour.calls);
		Assert.True(player.theCharacter.gameObject.activeSelf && player.theCharacter.motor.enabled);
		Assert.Equal(new Vector3(0.5f, 0f, 0.3f), player.theCharacter.transform.position);
		// Out of the jeep the body stands in Alpha's zone and is registered there, and not in
		// Bravo's.
		Assert.Equal(new[] { 0 }, GameModeController.objectives[0].getRegistrationList(0));
		Assert.Empty(GameModeController.objectives[1].getRegistrationList(0));
		Assert.Equal(player.theCharacter.weaponsControllerScript, player.weaponsControllerScript);
		Assert.Equal((player, player.theCharacter.transform), (GameControllerScript.thePlayerController, CameraControllerScript.target));
		World.RunSeconds(1.9f);
		// The head collider stays off for about two seconds after the exit and is on again by 2.1
		// seconds.
		Assert.False(player.theCharacter.headCollider.enabled);
		World.RunSeconds(0.2f);
		Assert.True(player.theCharacter.headCollider.enabled && player.theCharacter.controller.detectCollisions);
	}

	[Fact]
	public void ExitWaitsASecondAndBailsOrGoesOutTheOtherSideAsTheGroundAndSidesAllow()
	{
		World.RunSeconds(1.1f);
		player.OnOperate(jeep, driver);
		World.Press(KeyCode.E);
		World.RunFrames(1);
		// Pressed during the first second after getting in, E sends no exit request.
		Assert.Empty(Sent("ATTEMPT_EXIT"));

		// Up in the air the driver bails; a wall on the driver's side sends the body out on the other.
		World.RunSeconds(1.1f);
		jeep.transform.position = new Vector3(3f, 10f, 0f);
		// The jeep is lifted to y 10 and a wall at x 1.5 blocks the driver's side, where the
		// ground exit would land at x 0.5.
		World.Create<BoxCollider>("Wall", b => { b.size = new Vector3(0.2f, 4f, 8f); b.transform.position = new Vector3(1.5f, 10f, 0f); });
		World.Press(KeyCode.E);
		World.RunFrames(1);
		object[] exit = Sent("ATTEMPT_EXIT").Single();
		// The exit point moves to x 4.5 on the jeep's other side, keeping y 10 and z 0.3, and the
		// bail flag is true because the jeep is in the air.
		Assert.Equal((new Vector3(4.5f, 10f, 0.3f), true), ((Vector3)exit[1], (bool)exit[4]));
		Assert.Equal("exit Driver True True", behaviour.calls.Last());
		Assert.Equal(new Vector3(4.5f, 10f, 0.3f), player.theCharacter.transform.position);
	}

	[Fact]
	public void SpawnOperableAsksForTheVehicleOnceItsAssetIsInAndNotFromInsideOne()
	{
		ItemScript item = World.Create<ItemScript>("JeepItem", i => { i.id = 4; i.title = "Jeep"; i.objectName = "jeep"; i.spawnable = jeep.spawnable; });
		jeep.spawnable.operableScriptName = "VehicleController";
		InventoryController.theInstance.masterItemList = new[] { null, null, null, null, item };
		// The item sits at index 4 in both lists, matching its id.
		InventoryController.itemList = new[] { null, null, null, null, new InventoryItem { id = 4, title = "Jeep" } };
		player.StartCoroutine(player.spawnOperable(4, new Vector3(0f, 0f, 8f), Quaternion.identity));
		World.RunFrames(3);
		Assert.Equal("Jeep", HUDController.instance.hud.messageText.text);
		// While the item's download is not complete, the HUD shows its title and no spawn request
		// is sent.
		Assert.Empty(Sent("OPERABLE_SPAWN"));
		InventoryController.itemList[4].downloadItemCompleted = true;
		World.RunFrames(1);
		// Once the download completes, one request carries player 0, item 4, the script name, the
		// position and the rotation.
		Assert.Equal(new object[] { 0, 4, "VehicleController", new Vector3(0f, 0f, 8f), Quaternion.identity }, Sent("OPERABLE_SPAWN").Single());

		player.OnOperate(jeep, driver);
		player.StartCoroutine(player.spawnOperable(4, Vector3.zero, Quaternion.identity));
		World.RunFrames(1);
		// Asking again from inside the jeep sends nothing new, so the count stays at one.
		Assert.Single(Sent("OPERABLE_SPAWN"));
	}

	[Fact]
	public void DamageLowersTheJeepsHealthUnlessInvincibleAndDestroysItOnceAtZero()
	{
		Assert.Equal(400, jeep.spawnable.health);
		jeep.applyDamage(150, string.Empty, 0, 9, jeep.theTransform.position);
		// 150 damage takes health from 400 to 250.
		Assert.Equal(250, jeep.spawnable.health);
		jeep.setInvincible(true);
		jeep.applyDamage(150, string.Empty, 0, 9, Vector3.zero);
		Assert.Equal(250, jeep.spawnable.health);
		jeep.setInvincible(false);
		jeep.applyDamage(300, string.Empty, 0, 9, Vector3.zero);
		jeep.applyDamage(300, string.Empty, 0, 9, Vector3.zero);
		// The first 300 takes health from 250 to -50 and destroys the jeep; the second hit changes
		// nothing, and destruct is recorded once.
		Assert.Equal((-50, "destruct"), (jeep.spawnable.health, behaviour.calls.Single()));
	}
}
