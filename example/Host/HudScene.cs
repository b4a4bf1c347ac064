// The HUD's part of the match scene, as code that creates its objects and wires them as the scene holds them:
// the frame counter, the chat connection, the level's minimap and its camera, the uGUI HUD view (HUDCtrl) with
// the panels and widgets it drives, and the HUD controller with its vehicle frame, icons and marker prefab.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the match HUD in code. Scenes.Match calls Create before the jeep is built, and Jeep
/// instantiates HUDController.hudObjectPrefab, so that prefab must already exist by then.
/// </summary>
public static class HudScene
{
	/// <summary>
	/// Makes a widget object with a RectTransform and parents it with worldPositionStays false so
	/// its local layout is kept. For T = RectTransform it returns the one made with the object; for
	/// any other T a new one is added.
	/// </summary>
	static T UI<T>(Transform parent, string name) where T : Component
	{
		GameObject widget = new GameObject(name, typeof(RectTransform));
		widget.transform.SetParent(parent, false);
		return widget.GetComponent<T>() ?? widget.AddComponent<T>();
	}

	/// <summary>
	/// Makes one widget per name, in the names' order, so index i of the result is the widget named
	/// by argument i.
	/// </summary>
	static T[] UIs<T>(Transform parent, params string[] names) where T : Component { return names.Select(n => UI<T>(parent, n)).ToArray(); }
	/// <summary>
	/// Makes blank 32×32 textures, one per name and in that order, so an array index picks the
	/// texture of that name.
	/// </summary>
	static Texture2D[] Textures(params string[] names) { return names.Select(n => new Texture2D(32, 32) { name = n }).ToArray(); }
	// The vehicle frame's bars are cut off by their material's _Cutoff.
	static Image Bar(Transform parent, string name) { Image bar = UI<Image>(parent, name); bar.material = new Material(Shader.Find("UI/Cutoff")); return bar; }

	public static void Create()
	{
		GUIControl.TheSkin = ScriptableObject.CreateInstance<GUISkin>();
		GUIControl.TheSkin.customStyles = Enumerable.Range(0, 17).Select(i => new GUIStyle()).ToArray();
		World.Create<FPSCounter>("FPSCounter");
		World.Create<NetworkChatScript>("NetworkChat");
		// The lambda ignores m and sets the static map bounds: 400 by 60 by 400 around the origin,
		// so x and z run from -200 to 200.
		World.Create<MiniMap>("MiniMap", m => MiniMap.mapBounds = new Bounds(Vector3.zero, new Vector3(400f, 60f, 400f)));
		// This one render texture feeds the minimap image, the large map and
		// HUDController.mapDisplay, and the top camera below renders into it.
		RenderTexture map = new RenderTexture(512, 512, 16) { name = "Minimap" };
		World.Create<MiniMapController>("MiniMapCamera", m =>
		{
			Camera top = m.gameObject.AddComponent<Camera>();
			top.orthographic = true;
			// An orthographic size of 100 spans 200 m vertically, and on the square 512×512 target
			// it spans 200 m across too, so the texture shows x and z from -100 to 100.
			top.orthographicSize = 100f;
			top.targetTexture = map;
			m.transform.position = new Vector3(0f, 200f, 0f);
			// A pitch of 90 points the camera straight down from 200 m up.
			m.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		});
		World.Create<HUDCtrl>("HUD", v =>
		{
			Transform root = v.transform;
			v.canvas = v.gameObject.AddComponent<Canvas>();
			v.killStrings = new[] { "Kill", "Headshot", "Killing Spree", "Rampage", "Unstoppable" };
			// The ten panels come back in this order, and the next two lines hand them out by
			// index, so a name added here needs its index there.
			GameObject[] panels = UIs<RectTransform>(root, "Minimap", "Match info", "Messages", "Item bar", "Kill console", "Rewards", "Player", "Chat", "Objectives", "Missions").Select(p => p.gameObject).ToArray();
			v.minimapPanel = panels[0]; v.matchInfoPanel = panels[1]; v.messagesPanel = panels[2]; v.consumablesPanel = panels[3]; v.killConsolePanel = panels[4];
			v.rewardsPanel = panels[5]; v.playerInfoPanel = panels[6]; v.chatPanel = panels[7]; v.objectivesPanel = panels[8]; v.missionsPanel = panels[9];
			v.minimapImage = UI<RawImage>(v.minimapPanel.transform, "Minimap image");
			v.largeMapObject = UI<RawImage>(root, "Large map");
			v.minimapImage.texture = v.largeMapObject.texture = map;
			Transform player = v.playerInfoPanel.transform;
			v.playerNameText = UI<Text>(player, "Name");
			v.classIcon = UI<RawImage>(player, "Class");
			v.healthText = UI<Text>(player, "Health");
			v.armorText = UI<Text>(player, "Armor");
			v.boostsText = UI<Text>(player, "Boosts");
			v.ammoBox = UI<RectTransform>(player, "Ammo");
			v.ammoText = UI<Text>(v.ammoBox, "Clip");
			v.ammoRemainText = UI<Text>(v.ammoBox, "Reserve");
			// Index 0 is the primary weapon and index 1 the secondary, in both weaponIcons and
			// reloadBars.
			v.weaponIcons = UIs<RawImage>(v.ammoBox, "Primary weapon", "Secondary weapon");
			v.reloadBars = UIs<Image>(v.ammoBox, "Primary reload", "Secondary reload");
			v.passengersText = UI<Text>(root, "Passengers");
			Transform match = v.matchInfoPanel.transform;
			v.matchTimerText = UI<Text>(match, "Timer");
			v.roundText = UI<Text>(match, "Round");
			v.scoreTexts = UIs<Text>(match, "Score 1", "Score 2");
			v.scoreBars = UIs<Image>(match, "Score bar 1", "Score bar 2");
			v.messageText = UI<Text>(v.messagesPanel.transform, "Message");
			v.interactText = UI<Text>(v.messagesPanel.transform, "Interact");
			v.medalText = UI<Text>(v.rewardsPanel.transform, "Medal");
			v.xpText = UI<Text>(v.rewardsPanel.transform, "XP");
			v.killFeedRows = UIs<Text>(v.killConsolePanel.transform, "Kill 1", "Kill 2", "Kill 3", "Kill 4");
			v.chatLogText = UI<Text>(v.chatPanel.transform, "Chat log");
			v.chatModeText = UI<Text>(v.chatPanel.transform, "Chat mode");
			v.chatInput = UI<InputField>(v.chatPanel.transform, "Chat input");
			// Range(1, 7) gives seven names, Slot 1 to Slot 7.
			string[] slots = Enumerable.Range(1, 7).Select(i => "Slot " + i).ToArray();
			v.itemNames = UIs<Text>(v.consumablesPanel.transform, slots);
			// Each slot gets Key, Count and Cooldown children, and these three arrays line up
			// index by index with itemNames.
			v.itemKeys = v.itemNames.Select(n => UI<Text>(n.transform, "Key")).ToArray();
			v.itemCounts = v.itemNames.Select(n => UI<Text>(n.transform, "Count")).ToArray();
			v.itemCooldowns = v.itemNames.Select(n => UI<Image>(n.transform, "Cooldown")).ToArray();
			v.statsText = UI<Text>(root, "Stats");
			v.mobileSpawnText = UI<Text>(v.minimapPanel.transform, "Mobile spawn");
			v.mobileSpawnText.text = "Mobile spawn ready";
			v.progressPanel = UI<RectTransform>(root, "Capture").gameObject;
			v.progressBar = UI<Image>(v.progressPanel.transform, "Capture bar");
			v.progressIcon = UI<RawImage>(v.progressPanel.transform, "Capture icon");
			v.progressLetter = UI<Text>(v.progressPanel.transform, "Capture letter");
			v.progressCounts = UI<Text>(v.progressPanel.transform, "Capture players");
			v.crosshair = UI<Image>(root, "Crosshair").rectTransform;
			// The spread lines and the hit marker are children of the crosshair, so they follow
			// wherever it is placed.
			v.spreadLines = UI<RectTransform>(v.crosshair, "Spread").gameObject;
			v.hitMarkerImage = UI<Image>(v.crosshair, "Hit marker");
			v.scopeImage = UI<RawImage>(root, "Scope");
			v.hitArrow = UI<Image>(root, "Hit direction").rectTransform;
			Transform[] layers = UIs<RectTransform>(root, "Nameplates", "Deaths", "Damage", "Health bars");
			v.nameplateLayer = layers[0]; v.deathLayer = layers[1]; v.damageLayer = layers[2]; v.healthBarLayer = layers[3];
		});
		GameObject prefabs = new GameObject("HUD prefabs");
		// The holder is inactive, so the marker template below neither shows nor runs while it
		// waits to be copied.
		prefabs.SetActive(false);
		HUDObject marker = UI<HUDObject>(prefabs.transform, "Player marker");
		marker.theTransform = marker.transform;
		// The minimap icon is a child object whose MeshRenderer becomes mapObject, as
		// GameModeScene does for the control points.
		marker.minimapTransform = new GameObject("Map icon").transform;
		marker.minimapTransform.SetParent(marker.transform, false);
		marker.mapObject = marker.minimapTransform.gameObject.AddComponent<MeshRenderer>();
		World.Create<HUDController>("HUDController", h =>
		{
			h.gameObject.AddComponent<RewardGUI>();
			h.addPointsAudioLoop = h.gameObject.AddComponent<AudioSource>();
			h.addPointsAudioLoop.clip = new AudioClip { name = "XP tick" };
			h.teamNames = new[] { "Blue", "Red" };
			// Team colours follow teamNames: index 0 is Blue and index 1 is Red.
			h.teamColors = new[] { new Color(0.2f, 0.4f, 1f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f) };
			h.classIcons = Textures("Assault", "Sniper", "Engineer", "Support", "Scout", "Medic");
			h.weaponIcons = Textures("Knife", "Rifle", "Pistol", "Shotgun", "Sniper rifle", "Launcher", "Grenade", "Tool", "Machine gun", "Cannon");
			h.genericAchievementTextures = Textures("Achievement", "Mission");
			h.missionStatusTextures = Textures("Open", "Done", "Failed");
			h.mapDisplay = map;
			h.hudObjectPrefab = marker.gameObject;
			// The vehicle frame has its own object and Canvas, and is not parented to the HUD
			// view.
			h.vehicleHUDCanvasObject = new GameObject("Vehicle HUD", typeof(RectTransform));
			h.vehicleHUDCanvas = h.vehicleHUDCanvasObject.AddComponent<Canvas>();
			h.vehicleHudFrame = UI<RectTransform>(h.vehicleHUDCanvasObject.transform, "Frame");
			Transform frame = h.vehicleHudFrame;
			h.armorBarImage = Bar(frame, "Armor bar");
			h.healthBarImage = Bar(frame, "Health bar");
			h.priAmmoImage = Bar(frame, "Primary ammo bar");
			h.secAmmoImage = Bar(frame, "Secondary ammo bar");
			h.priWeaponName = UI<Text>(frame, "Primary weapon");
			h.secWeaponName = UI<Text>(frame, "Secondary weapon");
			h.priAmmoCount = UI<Text>(frame, "Primary ammo");
			h.secAmmoCount = UI<Text>(frame, "Secondary ammo");
			h.armorText = UI<Text>(frame, "Armor");
			h.healthText = UI<Text>(frame, "Health");
			h.rangeFinderText = UI<Text>(frame, "Range");
			h.reticle = UI<Image>(frame, "Reticle");
			h.compass = UI<RawImage>(frame, "Compass");
			h.compass.texture = new Texture2D(256, 16) { name = "Compass strip" };
			h.altimeter = UI<RectTransform>(frame, "Altimeter");
			h.altimeterHeightIndicator = UI<RectTransform>(h.altimeter, "Height");
			// The height indicator is anchored to a band from 45% to 55% of the altimeter's
			// height, a strip one tenth tall centred on it and spanning its full width.
			h.altimeterHeightIndicator.anchorMin = new Vector2(0f, 0.45f);
			h.altimeterHeightIndicator.anchorMax = new Vector2(1f, 0.55f);
			h.heightText = UI<Text>(h.altimeter, "Height text");
			h.gyroMask = UI<RectTransform>(frame, "Gyro");
			h.gyroscope = UI<RectTransform>(h.gyroMask, "Horizon");
		});
	}
}
