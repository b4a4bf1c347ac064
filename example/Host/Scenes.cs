// The scenes of the game client, as code that creates each scene's objects with the game's real classes and wires
// them: this stands in for the engine's scene files. Mirrors and server addresses come from settings.
using System;
using System.IO;
using StandIn;
using UnityEngine;

public static class Scenes
{
	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	/// GAME_MIRROR: the download mirror (default: the mirror folder shipped beside the host).
	public static string Mirror { get { return Setting("GAME_MIRROR", new Uri(Path.Combine(AppContext.BaseDirectory, "mirror") + "/").AbsoluteUri); } }

	public static void Register()
	{
		World.RegisterScene("Loader", Loader);
		World.RegisterScene("GameClient", GameClient);
		World.RegisterScene("Updater", Updater);
	}

	/// A template that Instantiate copies: kept under an inactive holder, as prefab assets are outside the scene.
	static GameObject Prefab(GameObject holder, string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.transform.parent = holder.transform;
		return prefab;
	}

	public static void Loader()
	{
		World.Create<LogMgr>("LogMgr", m =>
		{
			m.activeLogs = new ActiveLog[(int)LogCategory.Length];
			for (int i = 0; i < m.activeLogs.Length; i++) m.activeLogs[i] = new ActiveLog(((LogCategory)i).ToString()) { enabled = true };
		});
		World.Create<BuildTargetController>("BuildTargetController", b =>
		{
			b.localGameClient = Setting("GAME_LOCAL_CLIENT", "0") == "1";
			b.platform = LoginMode.Windows;
			b.trackingCode = "standin";
			b.accountServerName = b.interfaceServerName = Setting("GAME_SERVER", "127.0.0.1");
			b.interfaceServerPort = int.Parse(Setting("GAME_SERVER_PORT", "80"));
			b.downloadPaths = new[] { Mirror };
			b.language = Setting("GAME_LANGUAGE", "English");
		});
		World.Create<LoaderScript>("Loader", l => l.version = 1);
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject network = Prefab(prefabs, "NetworkManager"), music = Prefab(prefabs, "Music");
		network.AddComponent<NetworkView>();
		music.AddComponent<DontDestroyOnLoad>();
		World.Create<GameInitializer>("GameInitializer", g =>
		{
			g.includedPrefabs = new[] { network, music };
			g.gameObject.AddComponent<NetworkView>().viewID = NetworkView.AllocateViewID();
		});
	}

	public static void GameClient()
	{
		World.Create<MSConnectionClientSide>("MSConnectionClientSide");
		World.Create<LobbyController>("LobbyController", l => l.gameObject.AddComponent<AudioSource>());
		World.Create<LocalizationController>("LocalizationController", l =>
		{
			l.languages = new[] { Language(l.transform, "English", "Loading"), Language(l.transform, "Deutsch", "Laden") };
			l.internalLanguage = l.language = l.languages[0];
		});
		World.Create<DynamicAssetController>("DynamicAssetController");
		World.Create<StoreManager>("StoreManager");
		// The player's rays pass through its own body (layer 9) and what ignores rays.
		World.Create<GameControllerScript>("GameControllerScript", g =>
		{
			g.targetPointIgnoreMask = g.deployIgnoreMask = g.exitVehicleIgnoreMask = g.projectileIgnoreMask = Physics.DefaultRaycastLayers & ~(1 << 9);
			g.projectileIgnoreMaskIncludeSelf = Physics.DefaultRaycastLayers;
		});
		World.Create<QuitScript>("QuitScript");
		World.Create<ScreenshotSubmitter>("ScreenshotSubmitter");
		World.Create<GameInitializer>("GameInitializer");
		Match();
	}

	/// A match: settings, client, camera, body pool, effects pool, inventory (an ammo box and a grenade in the item bar),
	/// the ground, the HUD, the local player with three weapons and a teammate, whom MatchSpawn spawns as the game server would.
	static void Match()
	{
		GameObject prefabs = new GameObject("MatchPrefabs");
		prefabs.SetActive(false);
		World.Create<GameSettingsController>("GameSettingsController");
		World.Create<ClientScript>("ClientScript", c =>
		{
			GameObject zone = Prefab(prefabs, "DeployZone");
			zone.AddComponent<BoxCollider>().isTrigger = true;
			c.deployZone = zone.AddComponent<DeployZone>();
		});
		World.Create<CameraControllerScript>("Main Camera", c => { c.tag = "MainCamera"; c.mainCamera = c.gameObject.AddComponent<Camera>(); });
		World.Create<DynamicObjectPooler>("DynamicObjectPooler", d => d.playerPrefab = Body(prefabs));
		World.Create<ImpactParticlePooler>("ImpactParticlePooler");
		World.Create<InventoryController>("InventoryController", i =>
		{
			GameObject box = Prefab(prefabs, "AmmoBox");
			DeployableObject deployable = box.AddComponent<DeployableObject>();
			deployable.alwaysDeploy = true;
			(deployable.consumableBehavior = box.AddComponent<ConsumableBehavior>()).refillAmmo = true;
			ItemScript item = box.AddComponent<ItemScript>();
			item.id = 3; item.title = "Ammo Box"; item.objectName = "ammobox"; item.spawnable = deployable;
			i.masterItemList = new ItemScript[] { null, null, null, item, Grenade(prefabs) };
			InventoryController.itemList = new InventoryItem[] { null, null, null, new InventoryItem { id = 3, title = "Ammo Box", itemType = ItemType.Consumable, stats_range = 3f, stats_reload = 10f },
				new InventoryItem { id = 4, title = "Grenade", itemType = ItemType.Consumable, throwable = true, stats_range = 30f, stats_reload = 1f } };
			InventoryController.equipedItems = new InventoryItem[26];
			InventoryController.equippedItemData = new ItemData[26];
			InventoryController.equipedItems[19] = InventoryController.itemList[3];
			InventoryController.equippedItemData[19] = new ItemData { count = 3 };
			InventoryController.equipedItems[20] = InventoryController.itemList[4];
			InventoryController.equippedItemData[20] = new ItemData { count = 3 };
		});
		World.Create<InventoryViewController>("InventoryViewController");
		World.Create<BoxCollider>("Ground", g => { g.size = new Vector3(200f, 1f, 200f); g.transform.position = new Vector3(0f, -0.5f, 0f); });
		HudScene.Create();
		PlayerController player = World.Create<PlayerController>("Player", p =>
		{
			p.tag = "Player";
			p.gameObject.AddComponent<NetworkPlayerScript>();
			GameObject arms = Prefab(prefabs, "FirstPersonArms");
			Clips(arms.AddComponent<Animation>(), "lower", "deploy_ammobox");
			arms.GetComponent<Animation>().AddClip(new AnimationClip { name = "deploy_grenade", length = 0.3f }, "deploy_grenade");
			arms.AddComponent<AnimationEventReceiver>();
			arms.AddComponent<FirstPersonScript>().rightGun = Child(arms, "RightGun", Vector3.zero).transform;
			p.firstPersonArm = arms;
		});
		PlayerController mate = World.Create<PlayerController>("Mate", p =>
		{
			p.tag = "Player";
			p.isNotControllable = true;
			p.gameObject.AddComponent<NetworkPlayerScript>();
			p.transform.position = new Vector3(-3f, 0f, -6f);
		});
		World.Create<MatchSpawn>("MatchSpawn", m =>
		{
			m.player = player;
			m.mate = mate;
			m.jeep = Jeep();
			m.weapons = new[] { Weapon("Rifle", 0, WeaponType.SingleFire, true), Weapon("Pistol", 1, WeaponType.SingleFire, false), Weapon("Knife", 2, WeaponType.Melee, false) };
		});
		// After the match opens (MatchSpawn.Start), the level's objectives join the HUD.
		GameModeScene.Create();
	}

	/// The character body: motor, animations, sounds (ten quick-comm lines a team), hitboxes and the on-foot weapons.
	static GameObject Body(GameObject holder)
	{
		GameObject body = Prefab(holder, "Character");
		CharacterControllerScript c = body.AddComponent<CharacterControllerScript>();
		c.motor = body.AddComponent<CharacterMotor>();
		c.theAnimationController = body.AddComponent<AnimationController>();
		c.soundEffectController = body.AddComponent<SoundEffectController>();
		c.soundEffectController.audioSource = body.AddComponent<AudioSource>();
		c.soundEffectController.speech1 = new AudioClip[10];
		c.soundEffectController.speech2 = new AudioClip[10];
		for (int i = 0; i < 10; i++)
		{
			c.soundEffectController.speech1[i] = new AudioClip { name = "speech1_" + i, length = 1.5f };
			c.soundEffectController.speech2[i] = new AudioClip { name = "speech2_" + i, length = 1.5f };
		}
		c.simpleAppearanceController = body.AddComponent<SimpleAppearanceController>();
		c.cullingComponent = body.AddComponent<CullingComponent>();
		c.controller = body.AddComponent<CharacterController>();
		c.weaponsControllerScript = body.AddComponent<WeaponsController>();
		c.weaponsControllerScript.primaryAmmoCount = 30;
		c.weaponsControllerScript.primaryClips = 4;
		c.weaponsControllerScript.primaryWeaponFireRate = 0.1f;
		c.weaponsControllerScript.scopeTexture = null;
		body.AddComponent<NetworkCharacter>();
		Clips(body.AddComponent<Animation>(), "fire", "attack", "reload", "deploy_ammobox", "deploy_grenade");
		c.headCollider = Child(body, "Head", new Vector3(0f, 1.6f, 0f)).AddComponent<SphereCollider>();
		c.headCollider.radius = 0.25f;
		c.rightGun = Child(body, "RightGun", new Vector3(0.3f, 1.2f, 0.3f)).transform;
		c.knifeCollider = Child(body, "Knife", new Vector3(0.3f, 1.2f, 0.5f));
		c.runOverCollider = Child(body, "RunOver", Vector3.zero).AddComponent<BoxCollider>();
		c.runOverCollider.isTrigger = true;
		Child(body, "SecondaryCameraPosition", new Vector3(0.6f, 1.9f, -2.5f));
		return body;
	}

	/// A jeep 3 m beside the player, with its map marker: the driver's seat hides the body, the gunner's shows it and has
	/// a machine gun.
	static OperableController Jeep()
	{
		return World.Create<OperableController>("Jeep", o =>
		{
			o.gameObject.AddComponent<VehicleController>();
			o.gameObject.AddComponent<SpawnableObject>().maxHealth = 400;
			o.transform.position = new Vector3(3f, 0f, 0f);
			o.bounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(2f, 2f, 4f));
			(o.operatorTrigger = Child(o.gameObject, "Operator", new Vector3(-0.5f, 1.6f, 0.3f)).AddComponent<BoxCollider>()).isTrigger = true;
			OperableSeat driver = Child(o.gameObject, "Driver", new Vector3(-0.5f, 1f, 0.3f)).AddComponent<OperableSeat>();
			OperableSeat gunner = Child(o.gameObject, "Gunner", new Vector3(0f, 1.5f, -1f)).AddComponent<OperableSeat>();
			driver.type = SeatType.Driver;
			gunner.type = SeatType.Gunner;
			gunner.characterVisible = true;
			gunner.weapon = gunner.gameObject.AddComponent<WeaponsController>();
			gunner.weapon.primaryWeaponTip = Child(gunner.gameObject, "Muzzle", new Vector3(0f, 0.3f, 1f)).transform;
			gunner.weapon.primaryAmmoCount = 100;
			gunner.weapon.primaryClips = 3;
			gunner.weapon.primaryVehicleWeaponType = VehicleWeaponType.CoaxialMG;
			gunner.weapon.secondaryHUDTexture = null;
			gunner.weapon.primaryWeaponFireRate = 0.1f;
			o.seats = new[] { driver, gunner };
			UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<HUDController>().hudObjectPrefab, o.transform);
		});
	}

	/// The frag grenade, thrown from the hand: its body, the team models with their trails under the hand offset, the
	/// splash it leaves (4 m reach) and its explosion effect.
	static ItemScript Grenade(GameObject holder)
	{
		GameObject g = Prefab(holder, "Grenade");
		g.AddComponent<SphereCollider>().radius = 0.1f;
		g.AddComponent<Rigidbody>().isKinematic = true;
		g.AddComponent<AudioSource>();
		DeployableObject deployable = g.AddComponent<DeployableObject>();
		deployable.alwaysDeploy = deployable.deployAnimation = true;
		deployable.stickyAngle = 180f;
		Grenades frag = g.AddComponent<Grenades>();
		frag.deployable = deployable;
		frag.grenadeOffset = Child(g, "Offset", Vector3.zero).transform;
		frag.grenadeTrail_blue = (frag.grenade_blue = Child(frag.grenadeOffset.gameObject, "Blue", Vector3.zero)).AddComponent<TrailRenderer>();
		frag.grenadeTrail_red = (frag.grenade_red = Child(frag.grenadeOffset.gameObject, "Red", Vector3.zero)).AddComponent<TrailRenderer>();
		frag.splashDamage = Child(g, "Splash", Vector3.zero).AddComponent<SplashDamageScript>();
		frag.splashDamage.splashDamage = 100f;
		SphereCollider reach = frag.splashDamage.gameObject.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 4f;
		(frag.explosionPrefab = frag.explosionPrefabHigh = Prefab(holder, "Explosion")).AddComponent<ParticleSystem>();
		ItemScript item = g.AddComponent<ItemScript>();
		item.id = 4; item.title = "Grenade"; item.objectName = "grenade"; item.spawnable = deployable;
		return item;
	}

	static WeaponScript Weapon(string name, int id, WeaponType type, bool ironSight)
	{
		return World.Create<WeaponScript>(name, w =>
		{
			w.type = type;
			w.allowZoom = ironSight;
			if (ironSight) w.ironSight = w.gameObject;
			w.ironSightTip = Child(w.gameObject, "SightTip", new Vector3(0f, 0.05f, 0.5f)).transform;
			w.renderers = new Renderer[] { Child(w.gameObject, "Model", Vector3.zero).AddComponent<MeshRenderer>() };
			w.gameObject.AddComponent<ItemScript>().id = id;
		});
	}

	static GameObject Child(GameObject parent, string name, Vector3 position)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.localPosition = position;
		return child;
	}

	static void Clips(Animation animation, params string[] names)
	{
		foreach (string name in names) animation.AddClip(new AnimationClip { name = name, length = 0.5f }, name);
	}

	static Language Language(Transform parent, string name, string loading)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		Language language = go.AddComponent<Language>();
		// Every group the code looks up; a key missing from its group comes back as its own text.
		language.groups = Array.ConvertAll(new[] { "General", "HUD", "Messages", "Game Mode", "Friends", "Achievements", "Mail", "Options" }, g => new ScreenText { name = g, text = new TextItem[0] });
		language.groups[0].text = new[] { new TextItem { value = loading } };
		return language;
	}

	public static void Updater()
	{
		World.Create<UpdaterScript>("Updater", u =>
		{
			u.winDownload = Setting("GAME_DOWNLOAD_WIN", "http://127.0.0.1/download/win");
			u.macDownload = Setting("GAME_DOWNLOAD_MAC", "http://127.0.0.1/download/mac");
		});
	}
}

/// Plays the game server's part when the match scene has woken: connected as a client, the local player (id 0, team 0
/// of two) and a teammate (id 1) are spawned as the server's spawn messages would (name, body, weapons), the local
/// player's items download, and the jeep is at full health. Then Perform Action on foot within 4 m of the jeep (the
/// client's request to get in, which is not in this code) seats the player in the first free seat, each reload request
/// starts the reload, each exit request is confirmed as asked, and each item use is answered: the user deploys it under
/// a new network id.
public class MatchSpawn : MonoBehaviour
{
	public PlayerController player, mate;
	public WeaponScript[] weapons;
	public OperableController jeep;
	int read, nextID = 100;

	void Awake()
	{
		ClientScript.playerID = ClientScript.serverID = ClientScript.teamID = 0;
		ClientScript.userID = 1;
		ClientScript.playerName = "Player";
		ClientScript.teamCount = 2;
		ClientScript.player = new Player { id = 0, teamID = 0, level = 1, damage = player.maxHealth, networkPlayerController = player.networkPlayerScript };
		ClientScript.players = new[] { ClientScript.player };
		player.networkPlayerScript.playerID = player.networkPlayerScript.teamID = player.teamID = 0;
		player.setPlayerName("Player");
		ClientScript.clanName = "RC";
		player.setClanName(ClientScript.clanName);
		player.instantiateCharacter(0);
		weapons.CopyTo(player.weaponSlot, 0);
		player.setWeapon(0);
		// A server's setWeapon gives no view: the player gets its camera here.
		if (NetworkFunctions.network.isServer) player.setPlayerCamera(CameraControllerScript.theInstance.mainCamera);
		InventoryController.theInstance.downloadItem(InventoryController.equipedItems[19]);
		InventoryController.theInstance.downloadItem(InventoryController.equipedItems[20]);
		jeep.spawnable.OnNetworkAwake();
		SpawnMate();
	}

	// A teammate (id 1) 6 m ahead, spawned as the server's spawn of another player would.
	void SpawnMate()
	{
		ClientScript.players = new[] { ClientScript.player, new Player { id = 1, teamID = 0, level = 3, playerName = "Mate", networkPlayerController = mate.networkPlayerScript } };
		mate.networkPlayerScript.playerID = 1;
		mate.networkPlayerScript.teamID = mate.teamID = 0;
		mate.setPlayerName("Mate");
		mate.instantiateCharacter(0);
	}

	// The match opens on the client as it does when the server lets it in.
	void Start()
	{
		NavMenuViewController.inMatch = true;
		HUDController.OnMatchOpened();
		ClientScript.gameStarted = true;
		HUDController.OnBeginGame();
		HUDController.OnSpawnedPlayer(0, 0, 0, "Player");
		// The server's join message for the teammate: the HUD takes it once it has started.
		GameControllerScript.theHudController.OnPlayerJoined(1, 0, 0, 0, "Mate", "", 3);
	}

	void Update()
	{
		if (!player.operable && InputMapper.GetKeyDown("Perform Action") && (player.theCharacter.transform.position - jeep.transform.position).magnitude < 4f)
			player.OnOperate(jeep, Array.Find(jeep.seats, s => !s.playerController));
	}

	void LateUpdate()
	{
		for (read = Math.Min(read, NetworkView.sent.Count); read < NetworkView.sent.Count; read++)
		{
			object[] args = NetworkView.sent[read].args;
			if (NetworkView.sent[read].name == "ATTEMPT_RELOAD") player.weaponsControllerScript.reload();
			if (NetworkView.sent[read].name == "ATTEMPT_EXIT") player.OnExit((Vector3)args[2], (Quaternion)args[3], (bool)args[4]);
			if (NetworkView.sent[read].name == "UTILITY_ITEM_USE")
				player.deployObject(nextID++, InventoryController.equipedItems[(int)args[1]].id, (int)args[2], (Vector3)args[3], (Quaternion)args[4], (int)args[8]);
		}
	}
}
