using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The uGUI view of the in-match HUD; HUDController computes what to show and drives it through these calls.
[Serializable]
public class HUDCtrl : MonoBehaviour
{
	public static HUDCtrl theInstance;

	public Canvas canvas;
	public InputField chatInput;
	public RawImage minimapImage;
	public RawImage largeMapObject;
	// Kill medal captions; HUDController localises them in place.
	public string[] killStrings;
	// The HUD is driven this frame (a match is open).
	[NonSerialized]
	public bool isActive;
	[NonSerialized]
	public Camera theCamera;
	[NonSerialized]
	public Transform cameraTransform;
	[NonSerialized]
	public Action<int, string> chatMessageCallback;
	[NonSerialized]
	public Action chatCancelCallback;
	// The textures registered by GetSpriteID, by sprite id.
	[NonSerialized]
	public List<Texture> spriteTextures = new List<Texture>();

	public virtual void Awake()
	{
		theInstance = this;
	}

	public static void SetVisible(bool visible)
	{
		theInstance.canvas.enabled = visible;
	}

	public static void OnMatchOpened() { } // TODO(issue 10): reset the view for a new match.
	public static void OnMatchClosed() { } // TODO(issue 10): tear the match view down.
	public static void AddKill(int targetType, int method, int curStreak, int rewardItem, int rewardItemCount) { } // TODO(issue 10): kill confirmation, streak medal (killStrings) and item reward popup.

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

	public virtual void SetChatText(string text)
	{
		chatInput.text = text;
	}

	public virtual float GetScaleFactor()
	{
		// TODO(issue 10): the canvas's current scale factor.
		return 1f;
	}

	// Frame, scale, visibility
	public virtual void OnUpdate() { } // TODO(issue 10): per-frame view update (animations, timers, fades); hide everything when !isActive.
	public virtual void OnLateUpdate() { } // TODO(issue 10): late per-frame update (world-anchored widgets through theCamera).
	public virtual void SetVisibleStates(bool minimap, bool matchInfo, bool messages, bool consumables, bool killConsole, bool rewards, bool playerInfo, bool chat, bool objectives, bool missions) { } // TODO(issue 10): show or hide each panel.
	public virtual void UpdateUIScale(float scale) { } // TODO(issue 10): apply the user's UI scale to the canvas.
	public virtual void UpdateStats(string text) { } // TODO(issue 10): set the FPS/stats text.
	public virtual void SetStatsEnabled(bool enabled) { } // TODO(issue 10): show or hide the stats text.
	public virtual void ResetHUD() { } // TODO(issue 10): reset all widgets.
	// Chat
	public virtual void SetChatMode(int mode, string modeName) { } // TODO(issue 10): show the chat channel label.
	public virtual void ScrollChat(bool up) { } // TODO(issue 10): scroll the chat log.
	public virtual void SetChatTyping(bool typing) { } // TODO(issue 10): open or close the chat input; submit calls chatMessageCallback, cancel chatCancelCallback.
	public virtual void SetChatEnabled(bool enabled) { } // TODO(issue 10): show or hide the chat.
	public virtual void AddChat(int senderID, string sender, string msg, Color color, ChatMessageType type) { } // TODO(issue 10): append a chat line.
	public virtual void ShowPlayerChat(int playerID, string text) { } // TODO(issue 10): speech bubble over that player's nameplate.
	// Messages and match
	public virtual void PrintMessage(string msg, Color color, float seconds, bool p) { } // TODO(issue 10): centre-screen message for some seconds.
	public virtual void AddKillFeed(string[] parts, Color[] colors, int[] teams) { } // TODO(issue 10): add one multi-part kill-feed row.
	public virtual void UpdateMatchTimer(string text, bool warning) { } // TODO(issue 10): match or bomb clock, warning style under 60 s.
	public virtual void SetGameMode(int teams, int rounds, string roundText) { } // TODO(issue 10): mode and round header.
	public virtual void UpdateScores(int[] scores, float[] fractions) { } // TODO(issue 10): score numbers and bars.
	public virtual void OnBeginGame() { } // TODO(issue 10): match-start reset of the view.
	public virtual void OnEndGame() { } // TODO(issue 10): match-end reset of the view.
	// Maps
	public virtual void ShowLargeMap(Texture map, Rect rect, float angle) { } // TODO(issue 10): open the full map, fitted in rect and rotated by angle.
	public virtual void HideLargeMap() { } // TODO(issue 10): close the full map.
	public virtual void AddMinimapObjective(HUDObject objective, int sortedIndex) { } // TODO(issue 10): add a lettered objective to the minimap list at sortedIndex.
	public virtual void RemoveMinimapObjectiveAt(int index) { } // TODO(issue 10): remove one minimap objective.
	public virtual void UpdateMinimapObjective(HUDObject objective, bool active) { } // TODO(issue 10): refresh its state.
	// World and objective markers (indices match HUDController's list)
	public virtual void AddScreenHUDObject(HUDObject objective) { } // TODO(issue 10): add an on-screen objective marker.
	public virtual void RemoveScreenHUDObjectAt(int index) { } // TODO(issue 10): remove one marker.
	public virtual void UpdateScreenHudObject(int index, bool visible, float opacity, float progress, int team, string distanceText, Vector3 viewportPos) { } // TODO(issue 10): position and fill a marker.
	public virtual void OnScreenObjectChangedDistanceState(int index, int state) { } // TODO(issue 10): near (0) shows the secondary icon, mid (1) the primary, far (2) hides it.
	public virtual void OnScreenObjectChangedActiveState(int index, bool active) { } // TODO(issue 10): show or hide a marker.
	// Capture progress and interact prompt
	public virtual void ShowProgress(float progress, int team, int spriteID, string letter) { } // TODO(issue 10): open the capture bar.
	public virtual void SetProgress(float progress, int team) { } // TODO(issue 10): update the capture bar.
	public virtual void SetProgressPlayerCount(int team1, int team2) { } // TODO(issue 10): players on the point per team.
	public virtual void HideProgress(bool immediate) { } // TODO(issue 10): close the capture bar.
	public virtual void ShowInteract(object key, string message) { } // TODO(issue 10): "press key to use" prompt, keyed by object.
	public virtual void HideInteract(object key, bool immediate) { } // TODO(issue 10): hide that key's prompt.
	// Player panel, ammo, items
	public virtual void SetPlayerNameAndClass(string playerName, int playerClass, int team) { } // TODO(issue 10): player card.
	public virtual void UpdatePlayerNamesByTeam(int team) { } // TODO(issue 10): recolour nameplates by the viewer's team.
	public virtual void SetPlayerHealth(string hp, string ap) { } // TODO(issue 10): health and armour text.
	public virtual void SetPlayerAmmo(string current, string remain) { } // TODO(issue 10): ammo text.
	public virtual void SetWeaponsEnabled(bool primary, bool secondary, int primaryType, int secondaryType) { } // TODO(issue 10): weapon slots and icons.
	public virtual void SetWeaponReload(float primary, float secondary) { } // TODO(issue 10): reload progress bars.
	public virtual void UpdateAmmoBox(float[] widths) { } // TODO(issue 10): size the ammo box from the text widths.
	public virtual void SetSelectedItem(int barIndex) { } // TODO(issue 10): highlight an item-bar slot.
	public virtual void UpdateItemBar(ItemReference[] items, float[] cooldowns, float[] reloadTimes, bool rebuild) { } // TODO(issue 10): the consumable bar.
	public virtual void UpdateItemTimers(float[] cooldowns) { } // TODO(issue 10): cooldown overlays.
	public virtual void UpdateConsumableCount(int barIndex, int count) { } // TODO(issue 10): item count on the bar.
	public virtual void SetItemBindings(string[] keys) { } // TODO(issue 10): key labels of the bar slots.
	public virtual void UpdateBoosts(ItemReference[] boosts, int[] expirations) { } // TODO(issue 10): active boost icons and timers (both null: none).
	public virtual void UpdateMobileSpawnTimer(float lastSeenTime) { } // TODO(issue 10): mobile-spawn availability timer.
	// Reticle and zoom
	public virtual void SetReticlePosition(Vector3 screenPos) { } // TODO(issue 10): move the crosshair.
	public virtual void SetWeaponReticle(bool inVehicle, bool zooming, bool hitMarker, bool overTeammate, bool showSpread) { } // TODO(issue 10): pick the reticle look.
	public virtual void UpdateCrosshairSpread(int spread, int reticleY) { } // TODO(issue 10): spread lines.
	public virtual void SetScopeTexture(Texture scope, bool visible) { } // TODO(issue 10): scope overlay.
	public virtual void OnToggleZoom(bool zooming) { } // TODO(issue 10): zoom state changed.
	// Vehicle
	public virtual void OnEnterVehicle(bool isStationary) { } // TODO(issue 10): switch to the vehicle layout.
	public virtual void OnExitVehicle() { } // TODO(issue 10): switch back to the infantry layout.
	public virtual void OnVehiclePassengerChanged(string[] seatNames) { } // TODO(issue 10): passenger list ("" for own or empty seats).
	// Indicators
	public virtual void AddHitDirectionIndicator(Vector3 worldPos) { } // TODO(issue 10): damage-direction arrow.
	public virtual void AddDeathIndicator(Vector3 worldPos, int team) { } // TODO(issue 10): death marker.
	public virtual void ClearHitAndDeathIndicators() { } // TODO(issue 10): clear both.
	public virtual void AddDamageDisplay(Transform tr, Vector3 pos, int damage, Color color) { } // TODO(issue 10): floating damage number.
	public virtual void ClearDamageDisplay() { } // TODO(issue 10): clear the damage numbers.
	public virtual void AddHealthBar(HealthBarDisplay bar) { } // TODO(issue 10): world-space health bar.
	public virtual void ClearHealthBars() { } // TODO(issue 10): clear the health bars.
	// Nameplates
	public virtual void OnPlayerJoined(int id, int role, int team, int playerClass, string playerName, string clan, int level) { } // TODO(issue 10): create a nameplate.
	public virtual void OnPlayerLeft(int id) { } // TODO(issue 10): remove it.
	public virtual void UpdatePlayerScreenPosition(int id, Vector3 worldPos) { } // TODO(issue 10): move it.
	public virtual void SetPlayerInvincibleState(int id, bool invincible) { } // TODO(issue 10): spawn-protection look.
	public virtual void UpdatePlayerVisibility(int id, int level) { } // TODO(issue 10): nameplate visibility level (0 hidden, 1 partly, 2 full).
}
