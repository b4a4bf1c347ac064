using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The uGUI view of the in-match HUD; HUDController computes what to show and drives it through these calls.
// The scene wires the panels and widgets; markers, nameplates and indicators are made here under their layers,
// and widgets tied to a world position follow it through theCamera each late update.
[Serializable]
public class HUDCtrl : MonoBehaviour
{
	public static HUDCtrl theInstance;

	public Canvas canvas;
	public InputField chatInput;
	public RawImage minimapImage, largeMapObject;
	// Kill medal captions: kill, headshot, then the streak, rampage and unstoppable medals. HUDController localises them in place.
	public string[] killStrings;
	// The panels SetVisibleStates shows or hides.
	public GameObject minimapPanel, matchInfoPanel, messagesPanel, consumablesPanel, killConsolePanel, rewardsPanel, playerInfoPanel, chatPanel, objectivesPanel, missionsPanel;
	// Player panel; the weapon icons and reload bars are primary then secondary.
	public Text playerNameText, healthText, armorText, ammoText, ammoRemainText, boostsText, passengersText;
	public RawImage classIcon;
	public RectTransform ammoBox;
	public RawImage[] weaponIcons;
	public Image[] reloadBars;
	// Match info: the scores and bars are one per team, or the first alone in free-for-all.
	public Text matchTimerText, roundText;
	public Text[] scoreTexts;
	public Image[] scoreBars;
	// Messages, medal, XP, prompts, stats and chat; the kill console rows are oldest first.
	public Text messageText, medalText, xpText, interactText, statsText, mobileSpawnText, chatModeText, chatLogText;
	public Text[] killFeedRows;
	public int chatRows = 6;
	// The item bar slots (keys 4 to 0).
	public Text[] itemNames, itemKeys, itemCounts;
	public Image[] itemCooldowns;
	public GameObject progressPanel;
	public Image progressBar;
	public RawImage progressIcon;
	public Text progressLetter, progressCounts;
	public RectTransform crosshair, hitArrow;
	public GameObject spreadLines;
	public Image hitMarkerImage;
	public RawImage scopeImage;
	// Where nameplates, death markers, damage numbers and health bars are made.
	public Transform nameplateLayer, deathLayer, damageLayer, healthBarLayer;
	// How long hit arrows, death markers and damage numbers show, and how fast the shown XP counts up.
	public float indicatorTime = 3f;
	public float xpPerSecond = 100f;
	// The HUD is driven this frame (a match is open).
	[NonSerialized] public bool isActive;
	[NonSerialized] public Camera theCamera;
	[NonSerialized] public Transform cameraTransform;
	[NonSerialized] public Action<int, string> chatMessageCallback;
	[NonSerialized] public Action chatCancelCallback;
	// The textures registered by GetSpriteID, by sprite id.
	[NonSerialized] public List<Texture> spriteTextures = new List<Texture>();
	private int chatMode;
	private int chatScroll;
	private List<string> chatLines = new List<string>();
	// Index-aligned with HUDController's minimap objective and screen object lists.
	private List<HUDObject> objectives = new List<HUDObject>();
	private List<Text> objectiveRows = new List<Text>();
	private List<HUDObject> markerObjects = new List<HUDObject>();
	private List<RawImage> markers = new List<RawImage>();
	private Dictionary<int, Text> nameplates = new Dictionary<int, Text>();
	private Dictionary<int, int> nameplateTeams = new Dictionary<int, int>();
	private Dictionary<Transform, Func<Vector3>> anchors = new Dictionary<Transform, Func<Vector3>>();
	private Dictionary<GameObject, float> hideTimes = new Dictionary<GameObject, float>();
	private float[] itemReloadTimes = new float[0];
	private object interactKey;
	private int viewerTeam = -1;

	public virtual void Awake()
	{
		theInstance = this;
		chatInput.onEndEdit.AddListener(OnChatEnd);
	}

	public static void SetVisible(bool visible) { theInstance.canvas.enabled = visible; }

	// HUDController starts its objective lists afresh here, so the view's index-aligned lists are emptied too.
	public static void OnMatchOpened()
	{
		theInstance.ResetHUD();
		while (theInstance.markers.Count > 0) theInstance.RemoveScreenHUDObjectAt(0);
		while (theInstance.objectiveRows.Count > 0) theInstance.RemoveMinimapObjectiveAt(0);
		theInstance.chatLines.Clear();
		theInstance.chatScroll = 0;
		theInstance.RefreshChat();
	}

	public static void OnMatchClosed()
	{
		theInstance.ResetHUD();
		foreach (int id in new List<int>(theInstance.nameplates.Keys)) theInstance.OnPlayerLeft(id);
		theInstance.OnExitVehicle();
	}

	public static void AddKill(int targetType, int method, int curStreak, int rewardItem, int rewardItemCount)
	{
		HUDCtrl view = theInstance;
		HUDController hud = HUDController.instance;
		// A headshot (method 7) has its own medal; the kill that reaches a streak count shows that streak's medal.
		string medal = view.killStrings[method == 7 ? 1 : 0];
		if (curStreak == hud.killCountForStreak) medal = view.killStrings[2];
		else if (curStreak == hud.killCountForRampage) medal = view.killStrings[3];
		else if (curStreak == hud.killCountForUnstoppable) medal = view.killStrings[4];
		view.medalText.text = medal;
		view.ShowFor(view.medalText.gameObject, hud.killImageTimer);
		InventoryItem item = rewardItem > -1 ? InventoryController.itemList[rewardItem] : null;
		if (item != null) hud.DisplayReward((rewardItemCount > 1 ? rewardItemCount + " " : string.Empty) + item.title, curStreak, 0, 0, rewardItem);
	}

	public virtual int GetSpriteID(Texture texture)
	{
		int id = spriteTextures.IndexOf(texture);
		if (id == -1)
		{
			spriteTextures.Add(texture);
			id = spriteTextures.Count - 1;
		}
		return id;
	}

	public virtual void SetChatText(string text) { chatInput.text = text; }

	public virtual float GetScaleFactor() { return canvas.scaleFactor; }

	// Frame, scale, visibility
	public virtual void OnUpdate()
	{
		if (!isActive)
		{
			SetVisibleStates(false, false, false, false, false, false, false, false, false, false);
			return;
		}
		foreach (KeyValuePair<GameObject, float> timed in new List<KeyValuePair<GameObject, float>>(hideTimes))
		{
			if (Time.time < timed.Value) continue;
			if (timed.Key) timed.Key.SetActive(false);
			hideTimes.Remove(timed.Key);
		}
		// The XP shown counts up to the real total.
		if (ClientScript.currentxp < ClientScript.xp) ClientScript.currentxp = Mathf.Min(ClientScript.xp, ClientScript.currentxp + Mathf.CeilToInt(xpPerSecond * Time.deltaTime));
		xpText.text = ClientScript.currentxp + " XP";
	}

	public virtual void OnLateUpdate()
	{
		if (theCamera == null) return;
		foreach (KeyValuePair<Transform, Func<Vector3>> anchor in new List<KeyValuePair<Transform, Func<Vector3>>>(anchors))
		{
			if (anchor.Key) anchor.Key.position = theCamera.WorldToScreenPoint(anchor.Value());
			else anchors.Remove(anchor.Key);
		}
	}

	public virtual void SetVisibleStates(bool minimap, bool matchInfo, bool messages, bool consumables, bool killConsole, bool rewards, bool playerInfo, bool chat, bool objectives, bool missions)
	{
		minimapPanel.SetActive(minimap);
		matchInfoPanel.SetActive(matchInfo);
		messagesPanel.SetActive(messages);
		consumablesPanel.SetActive(consumables);
		killConsolePanel.SetActive(killConsole);
		rewardsPanel.SetActive(rewards);
		playerInfoPanel.SetActive(playerInfo);
		chatPanel.SetActive(chat);
		objectivesPanel.SetActive(objectives);
		missionsPanel.SetActive(missions);
	}

	public virtual void UpdateUIScale(float scale) { canvas.scaleFactor = scale; }

	public virtual void UpdateStats(string text) { statsText.text = text; }

	public virtual void SetStatsEnabled(bool enabled) { statsText.gameObject.SetActive(enabled); }

	public virtual void ResetHUD()
	{
		messageText.gameObject.SetActive(false);
		medalText.gameObject.SetActive(false);
		foreach (Text row in killFeedRows) row.text = string.Empty;
		HideProgress(true);
		HideInteract(interactKey, true);
		HideLargeMap();
		SetScopeTexture(null, false);
		SetWeaponReload(1f, 1f);
		ClearHitAndDeathIndicators();
		ClearDamageDisplay();
		ClearHealthBars();
	}

	// Chat
	public virtual void SetChatMode(int mode, string modeName)
	{
		chatMode = mode;
		chatModeText.text = modeName + ":";
	}

	public virtual void ScrollChat(bool up)
	{
		chatScroll = Mathf.Clamp(chatScroll + (up ? 1 : -1), 0, Mathf.Max(0, chatLines.Count - chatRows));
		RefreshChat();
	}

	public virtual void SetChatTyping(bool typing)
	{
		chatInput.gameObject.SetActive(typing);
		chatModeText.gameObject.SetActive(typing);
		if (typing) chatInput.ActivateInputField();
		else
		{
			chatInput.text = string.Empty;
			chatInput.DeactivateInputField();
		}
	}

	// Return sends the typed line; Escape or an empty line cancels.
	private void OnChatEnd(string text)
	{
		if (chatInput.wasCanceled || text == string.Empty) chatCancelCallback();
		else chatMessageCallback(chatMode, text);
	}

	public virtual void SetChatEnabled(bool enabled) { chatPanel.SetActive(enabled); }

	public virtual void AddChat(int senderID, string sender, string msg, Color color, ChatMessageType type)
	{
		chatLines.Add(HUDController.ColorToHex(color) + (type == ChatMessageType.Public ? string.Empty : "[" + type + "] ") + sender + ": " + msg + "</color>");
		chatScroll = 0;
		RefreshChat();
	}

	private void RefreshChat()
	{
		int end = chatLines.Count - chatScroll;
		int start = Mathf.Max(0, end - chatRows);
		chatLogText.text = string.Join("\n", chatLines.GetRange(start, end - start));
	}

	public virtual void ShowPlayerChat(int playerID, string text)
	{
		if (!nameplates.ContainsKey(playerID)) return;
		Text bubble = nameplates[playerID].GetComponentsInChildren<Text>(true)[1];
		bubble.text = text;
		// As long as PlayerController keeps the message.
		ShowFor(bubble.gameObject, 8f);
	}

	// Messages and match
	public virtual void PrintMessage(string msg, Color color, float seconds, bool p)
	{
		messageText.text = msg;
		messageText.color = color;
		ShowFor(messageText.gameObject, seconds);
	}

	public virtual void AddKillFeed(string[] parts, Color[] colors, int[] teams)
	{
		// Each part is a word of the row in its colour; a white part of a team takes the team colour. A part that
		// starts with an apostrophe ("'s rampage.") joins the word before it.
		string row = string.Empty;
		for (int i = 0; i < parts.Length; i++)
		{
			if (parts[i].Trim() == string.Empty) continue;
			Color color = colors[i] == Color.white && teams[i] >= 0 ? HUDController.instance.teamColors[teams[i]] : colors[i];
			row += (row == string.Empty || parts[i].StartsWith("'") ? string.Empty : " ") + HUDController.ColorToHex(color) + parts[i].Trim() + "</color>";
		}
		for (int i = 0; i < killFeedRows.Length - 1; i++) killFeedRows[i].text = killFeedRows[i + 1].text;
		killFeedRows[killFeedRows.Length - 1].text = row;
	}

	public virtual void UpdateMatchTimer(string text, bool warning)
	{
		matchTimerText.text = text;
		matchTimerText.color = warning ? Color.red : Color.white;
	}

	public virtual void SetGameMode(int teams, int rounds, string roundText)
	{
		this.roundText.text = roundText;
		for (int i = 0; i < scoreTexts.Length; i++)
		{
			scoreTexts[i].gameObject.SetActive(i < Mathf.Max(1, teams));
			scoreBars[i].gameObject.SetActive(i < Mathf.Max(1, teams));
		}
	}

	public virtual void UpdateScores(int[] scores, float[] fractions)
	{
		for (int i = 0; i < scores.Length; i++)
		{
			scoreTexts[i].text = scores[i].ToString();
			scoreBars[i].fillAmount = Mathf.Clamp01(fractions[i]);
		}
	}

	public virtual void OnBeginGame()
	{
		foreach (Text row in killFeedRows) row.text = string.Empty;
		UpdateScores(new int[scoreTexts.Length], new float[scoreTexts.Length]);
		HideLargeMap();
	}

	public virtual void OnEndGame()
	{
		HideProgress(true);
		HideInteract(interactKey, true);
		matchTimerText.color = Color.white;
	}

	// Maps
	public virtual void ShowLargeMap(Texture map, Rect rect, float angle)
	{
		largeMapObject.texture = map;
		largeMapObject.rectTransform.sizeDelta = rect.size;
		largeMapObject.rectTransform.localEulerAngles = new Vector3(0f, 0f, angle);
		largeMapObject.gameObject.SetActive(true);
	}

	public virtual void HideLargeMap() { largeMapObject.gameObject.SetActive(false); }

	public virtual void AddMinimapObjective(HUDObject objective, int sortedIndex)
	{
		Text row = Widget<Text>(minimapPanel.transform, "Objective " + objective.letter);
		row.text = objective.letter;
		objectives.Insert(sortedIndex, objective);
		objectiveRows.Insert(sortedIndex, row);
	}

	public virtual void RemoveMinimapObjectiveAt(int index)
	{
		Destroy(objectiveRows[index].gameObject);
		objectives.RemoveAt(index);
		objectiveRows.RemoveAt(index);
	}

	public virtual void UpdateMinimapObjective(HUDObject objective, bool active)
	{
		Text row = objectiveRows[objectives.IndexOf(objective)];
		row.gameObject.SetActive(active);
		row.color = TeamColor((int)objective.curTeam - 1);
	}

	// World and objective markers (indices match HUDController's list): an icon with its distance and progress.
	public virtual void AddScreenHUDObject(HUDObject objective)
	{
		RawImage marker = Widget<RawImage>(objectivesPanel.transform, "Marker " + objective.letter);
		marker.texture = objective.primaryTexture;
		Widget<Text>(marker.transform, "Distance");
		Widget<Image>(marker.transform, "Progress").fillAmount = 0f;
		marker.gameObject.SetActive(false);
		markerObjects.Add(objective);
		markers.Add(marker);
	}

	public virtual void RemoveScreenHUDObjectAt(int index)
	{
		if (markers[index]) Destroy(markers[index].gameObject);
		markerObjects.RemoveAt(index);
		markers.RemoveAt(index);
	}

	public virtual void UpdateScreenHudObject(int index, bool visible, float opacity, float progress, int team, string distanceText, Vector3 viewportPos)
	{
		if (!visible) return;
		RawImage marker = markers[index];
		Color color = TeamColor(team);
		color.a = opacity;
		marker.color = color;
		marker.transform.position = new Vector3(viewportPos.x * Screen.width, viewportPos.y * Screen.height, 0f);
		marker.GetComponentInChildren<Text>(true).text = distanceText;
		marker.GetComponentInChildren<Image>(true).fillAmount = progress;
	}

	public virtual void OnScreenObjectChangedDistanceState(int index, int state)
	{
		markers[index].texture = state == 0 ? markerObjects[index].secondaryTexture : markerObjects[index].primaryTexture;
		markers[index].enabled = state != 2;
	}

	public virtual void OnScreenObjectChangedActiveState(int index, bool active) { markers[index].gameObject.SetActive(active); }

	// Capture progress and interact prompt; team is the controlling team (0 none, 1 and 2 the teams).
	public virtual void ShowProgress(float progress, int team, int spriteID, string letter)
	{
		progressIcon.texture = spriteID >= 0 ? spriteTextures[spriteID] : null;
		progressLetter.text = letter;
		progressCounts.text = string.Empty;
		SetProgress(progress, team);
		progressPanel.SetActive(true);
	}

	public virtual void SetProgress(float progress, int team)
	{
		progressBar.fillAmount = progress;
		progressBar.color = TeamColor(team - 1);
	}

	public virtual void SetProgressPlayerCount(int team1, int team2) { progressCounts.text = team1 + " : " + team2; }

	public virtual void HideProgress(bool immediate) { progressPanel.SetActive(false); }

	public virtual void ShowInteract(object key, string message)
	{
		interactKey = key;
		interactText.text = message;
		interactText.gameObject.SetActive(true);
	}

	public virtual void HideInteract(object key, bool immediate)
	{
		if (interactKey != null && !interactKey.Equals(key)) return;
		interactKey = null;
		interactText.gameObject.SetActive(false);
	}

	// Player panel, ammo, items
	public virtual void SetPlayerNameAndClass(string playerName, int playerClass, int team)
	{
		playerNameText.text = playerName;
		playerNameText.color = TeamColor(team);
		classIcon.texture = HUDController.instance.classIcons[playerClass];
	}

	// Teammates' names are green, the others' red.
	public virtual void UpdatePlayerNamesByTeam(int team)
	{
		viewerTeam = team;
		foreach (KeyValuePair<int, Text> plate in nameplates) plate.Value.color = NameColor(nameplateTeams[plate.Key]);
	}

	private Color NameColor(int team) { return viewerTeam != -1 && team == viewerTeam ? Color.green : Color.red; }

	// An armour reading below zero means no armour (on foot): it is hidden.
	public virtual void SetPlayerHealth(string hp, string ap)
	{
		healthText.text = hp;
		armorText.text = ap;
		armorText.gameObject.SetActive(!ap.StartsWith("-"));
	}

	public virtual void SetPlayerAmmo(string current, string remain)
	{
		ammoText.text = current;
		ammoRemainText.text = remain;
	}

	public virtual void SetWeaponsEnabled(bool primary, bool secondary, int primaryType, int secondaryType)
	{
		weaponIcons[0].gameObject.SetActive(primary);
		weaponIcons[0].texture = HUDController.instance.weaponIcons[primaryType];
		weaponIcons[1].gameObject.SetActive(secondary);
		weaponIcons[1].texture = HUDController.instance.weaponIcons[secondaryType];
	}

	// A bar shows while its weapon is not ready.
	public virtual void SetWeaponReload(float primary, float secondary)
	{
		reloadBars[0].fillAmount = primary;
		reloadBars[0].gameObject.SetActive(primary < 1f);
		reloadBars[1].fillAmount = secondary;
		reloadBars[1].gameObject.SetActive(secondary < 1f);
	}

	// The widths are the primary clip and reserve, then the secondary's; the box fits the wider weapon.
	public virtual void UpdateAmmoBox(float[] widths)
	{
		ammoBox.sizeDelta = new Vector2(Mathf.Max(widths[0] + widths[1], widths[2] + widths[3]), ammoBox.sizeDelta.y);
	}

	public virtual void SetSelectedItem(int barIndex)
	{
		for (int i = 0; i < itemNames.Length; i++) itemNames[i].color = i == barIndex ? Color.yellow : Color.white;
	}

	public virtual void UpdateItemBar(ItemReference[] items, float[] cooldowns, float[] reloadTimes, bool rebuild)
	{
		itemReloadTimes = reloadTimes;
		for (int i = 0; i < itemNames.Length && rebuild; i++)
		{
			bool used = i < items.Length && items[i] != null && items[i].itemID != -1;
			itemNames[i].text = used ? items[i].itemName : string.Empty;
			itemCounts[i].text = string.Empty;
		}
		UpdateItemTimers(cooldowns);
	}

	// The overlay is the cooldown left over the item's reload time.
	public virtual void UpdateItemTimers(float[] cooldowns)
	{
		for (int i = 0; i < itemCooldowns.Length; i++) itemCooldowns[i].fillAmount = i < cooldowns.Length && itemReloadTimes[i] > 0 ? Mathf.Clamp01(cooldowns[i] / itemReloadTimes[i]) : 0f;
	}

	public virtual void UpdateConsumableCount(int barIndex, int count) { itemCounts[barIndex].text = count.ToString(); }

	public virtual void SetItemBindings(string[] keys)
	{
		for (int i = 0; i < itemKeys.Length && i < keys.Length; i++) itemKeys[i].text = keys[i];
	}

	// Expirations are Unix times in seconds; -1 is unknown and int.MaxValue never runs out.
	public virtual void UpdateBoosts(ItemReference[] boosts, int[] expirations)
	{
		List<string> lines = new List<string>();
		for (int i = 0; boosts != null && i < boosts.Length; i++)
		{
			if (boosts[i] == null) continue;
			bool timed = expirations[i] > 0 && expirations[i] < int.MaxValue;
			lines.Add(boosts[i].itemName + (timed ? " " + StoreManager.formatExpiration(expirations[i] - DateTimeOffset.UtcNow.ToUnixTimeSeconds()) : string.Empty));
		}
		boostsText.text = string.Join("\n", lines);
	}

	// The mobile spawn shows as available while one was seen within the last second.
	public virtual void UpdateMobileSpawnTimer(float lastSeenTime)
	{
		mobileSpawnText.gameObject.SetActive(lastSeenTime > 0f && Time.time - lastSeenTime < 1f);
	}

	// Reticle and zoom
	public virtual void SetReticlePosition(Vector3 screenPos) { crosshair.position = screenPos; }

	public virtual void SetWeaponReticle(bool inVehicle, bool zooming, bool hitMarker, bool overTeammate, bool showSpread)
	{
		crosshair.gameObject.SetActive(!inVehicle && !zooming);
		crosshair.GetComponent<Image>().color = overTeammate ? Color.green : Color.white;
		spreadLines.SetActive(showSpread);
		hitMarkerImage.gameObject.SetActive(hitMarker);
	}

	public virtual void UpdateCrosshairSpread(int spread, int reticleY)
	{
		((RectTransform)spreadLines.transform).sizeDelta = new Vector2(spread * 2, spread * 2);
	}

	public virtual void SetScopeTexture(Texture scope, bool visible)
	{
		scopeImage.texture = scope;
		scopeImage.gameObject.SetActive(visible && scope != null);
	}

	public virtual void OnToggleZoom(bool zooming) { scopeImage.gameObject.SetActive(zooming && scopeImage.texture != null); }

	// Vehicle: a moving vehicle's own frame shows its ammo, so the infantry ammo box shows only on turrets.
	public virtual void OnEnterVehicle(bool isStationary)
	{
		ammoBox.gameObject.SetActive(isStationary);
		passengersText.gameObject.SetActive(true);
	}

	public virtual void OnExitVehicle()
	{
		ammoBox.gameObject.SetActive(true);
		passengersText.text = string.Empty;
		passengersText.gameObject.SetActive(false);
	}

	public virtual void OnVehiclePassengerChanged(string[] seatNames)
	{
		passengersText.text = string.Join("\n", Array.FindAll(seatNames, n => n != string.Empty));
	}

	// Indicators
	public virtual void AddHitDirectionIndicator(Vector3 worldPos)
	{
		// The arrow turns from straight up by the bearing of the hit around the camera.
		Vector3 local = cameraTransform != null ? cameraTransform.InverseTransformPoint(worldPos) : Vector3.forward;
		hitArrow.localEulerAngles = new Vector3(0f, 0f, -Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg);
		ShowFor(hitArrow.gameObject, indicatorTime);
	}

	public virtual void AddDeathIndicator(Vector3 worldPos, int team)
	{
		Image marker = Widget<Image>(deathLayer, "Death");
		marker.color = TeamColor(team);
		anchors[marker.transform] = () => worldPos;
		Destroy(marker.gameObject, indicatorTime);
	}

	public virtual void ClearHitAndDeathIndicators()
	{
		hitArrow.gameObject.SetActive(false);
		Clear(deathLayer);
	}

	public virtual void AddDamageDisplay(Transform tr, Vector3 pos, int damage, Color color)
	{
		Text number = Widget<Text>(damageLayer, "Damage");
		number.text = damage.ToString();
		number.color = color;
		anchors[number.transform] = () => tr.position + pos;
		Destroy(number.gameObject, indicatorTime);
	}

	public virtual void ClearDamageDisplay() { Clear(damageLayer); }

	// The bar floats over the top of the actor's bounds.
	public virtual void AddHealthBar(HealthBarDisplay bar)
	{
		Image image = Widget<Image>(healthBarLayer, "Health bar");
		anchors[image.transform] = () => bar.transform.position + Vector3.up * bar.bounds.extents.y;
	}

	public virtual void ClearHealthBars() { Clear(healthBarLayer); }

	// Nameplates: the name (with its clan), a chat bubble and a spawn-protection mark.
	public virtual void OnPlayerJoined(int id, int role, int team, int playerClass, string playerName, string clan, int level)
	{
		OnPlayerLeft(id);
		Text plate = Widget<Text>(nameplateLayer, "Nameplate " + id);
		plate.text = (clan != string.Empty ? "[" + clan + "] " : string.Empty) + playerName;
		plate.color = NameColor(team);
		Widget<Text>(plate.transform, "Bubble").gameObject.SetActive(false);
		Widget<Image>(plate.transform, "Protected").enabled = false;
		plate.gameObject.SetActive(false);
		nameplates[id] = plate;
		nameplateTeams[id] = team;
	}

	public virtual void OnPlayerLeft(int id)
	{
		if (!nameplates.ContainsKey(id)) return;
		Destroy(nameplates[id].gameObject);
		nameplates.Remove(id);
		nameplateTeams.Remove(id);
	}

	public virtual void UpdatePlayerScreenPosition(int id, Vector3 worldPos)
	{
		if (nameplates.ContainsKey(id)) anchors[nameplates[id].transform] = () => worldPos;
	}

	public virtual void SetPlayerInvincibleState(int id, bool invincible)
	{
		if (nameplates.ContainsKey(id)) nameplates[id].GetComponentInChildren<Image>(true).enabled = invincible;
	}

	// 0 hides the nameplate, 1 shows it dimmed, 2 in full.
	public virtual void UpdatePlayerVisibility(int id, int level)
	{
		if (!nameplates.ContainsKey(id)) return;
		Text plate = nameplates[id];
		plate.gameObject.SetActive(level > 0);
		Color color = plate.color;
		color.a = level == 2 ? 1f : 0.5f;
		plate.color = color;
	}

	private Color TeamColor(int team) { return team >= 0 ? HUDController.instance.teamColors[team] : Color.white; }

	private void ShowFor(GameObject widget, float seconds)
	{
		widget.SetActive(true);
		hideTimes[widget] = Time.time + seconds;
	}

	private static T Widget<T>(Transform parent, string name) where T : Component
	{
		GameObject widget = new GameObject(name, typeof(RectTransform));
		widget.transform.SetParent(parent, false);
		return widget.AddComponent<T>();
	}

	private static void Clear(Transform layer) { foreach (Transform widget in layer) Destroy(widget.gameObject); }
}
