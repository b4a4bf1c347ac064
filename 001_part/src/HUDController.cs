/*
 * Drives the in-match heads-up display for the local or spectated player as a singleton bridge
 * between game state and the HUDCtrl view. Awake claims the single instance and creates the
 * updateable list, and the static entry points below reach everything through that instance, so
 * they depend on Awake having run. Update polls the player controller, weapons, vehicle, scores,
 * chat and mission state every frame and mostly pushes values to the view only when they differ
 * from cached last-seen copies. LateUpdate then places minimap markers and projects screen markers
 * for registered HUD objects. OnGUI draws the voice-command rows and the mission list with
 * immediate-mode GUI.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class HUDController : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake; the static methods below all go through it, so calls made before any
	/// HUDController has awoken have no instance to act on.
	/// </summary>
	public static HUDController instance;
	/// <summary>
	/// Read by the mission-tracking rules in Update and DrawActiveMissions to decide whether the
	/// mission list shows and where it docks; nothing in this class assigns it.
	/// </summary>
	public static bool showPlayers;
	public GUIStyle backgroundFrame;
	public string[] teamNames;
	public Color[] teamColors;
	public Texture mapDisplay;
	public AudioSource addPointsAudioLoop;
	private bool showPlayerList;
	private float showPlayerListTimer;
	private Player[] sortedPlayers;
	private float sortTimer;
	/// <summary>
	/// Set five seconds ahead by resetLeader, or to infinity by checkLeader when leadership is not
	/// checked.
	/// </summary>
	private static float leaderTimer;
	/// <summary>
	/// Created in Awake; entries get DoLateUpdate in LateUpdate and OnDrawGUI in OnGUI, and null
	/// entries are pruned in LateUpdate.
	/// </summary>
	private static List<IUpdateable> updateableHUDs;
	private int achievementRank = -1;
	private int achievementStreak = -1;
	private List<HitDirection> hitDirections;
	private List<RewardMessage> rewards = new List<RewardMessage>();
	public float uiScale = 1f;
	public Vector2 minimapPos = new Vector2(10, 10);
	public float minimapSize = 60;
	public float mmUpperHeight = 20;
	public float mmLowerHeight = 30;
	public float objectiveSize = 15;
	public Vector2 ammoBarSize = new Vector2(80, 30);
	public Vector2 healthBarSize = new Vector2(120, 30);
	public Vector2 healthBarOffset = new Vector2(5, 5);
	public int healthArmorFontSize = 16;
	public Rect healthIconRect;
	public Rect armorPercentRect;
	public Rect armorBarRect;
	public Rect armorIconRect;
	public Rect weaponIconRect;
	public float itemBarSize;
	public Vector2 itemBarOffset;
	public Texture2D[] classIcons;
	public Texture2D[] weaponIcons;
	public Texture2D miniUpperBG;
	public Texture2D miniBG;
	public Texture2D miniFG;
	public Color miniBGColor;
	public Texture2D roundBG;
	public Texture2D scoreBG;
	public Texture2D roleBG;
	public Texture2D healthCross;
	public Texture2D healthCross2;
	public Texture2D armorShield;
	public Texture2D armorShield2;
	public Texture2D mmPlayerIcon;
	public Texture2D mmPlayerBombIcon;
	public Texture2D itemBackground;
	public Texture2D itemBackgroundSelected;
	public Texture2D messageTex;
	public GUIStyle barStyle;
	/// <summary>
	/// Current and previous weapon icon indices; a change between frames makes Update re-enable the
	/// weapon widgets and re-measure the ammo box.
	/// </summary>
	private int primaryWeaponType;
	private int lastPrimaryWeaponType;
	private int secondaryWeaponType;
	private int lastSecondaryWeaponType;
	public float objectSizeInMap = 0.015f;
	public float objectSizeInLargeMap = 5;
	public int nameTimeSize = 10;
	public int mapInfoTextSize = 12;
	public Color adminColor = new Color(0.15f, 1f, 0.15f);
	public Color clanColor = new Color(1f, 0.65f, 0f);
	public Color friendColor = Color.yellow;
	public float objectivePrimarySize = 20f;
	public float objectiveSecondarySize = 10f;
	public float objectiveFontSize = 20;
	public float fadeTime = 0.25f;
	/// <summary>
	/// Reciprocal of fadeTime, computed in Start: the default 0.25 s gives 4.
	/// </summary>
	private float fadeMultiplier;
	public Texture2D commRowBG;
	public Vector2 commRowSize = new Vector2(150, 30);
	public Vector2 commRowOffset = new Vector2(30, 10);
	public Vector2 commRowInitialOffset = new Vector2(0.1f, 0.2f);
	public float commRowFadeSpeed = 5f;
	public int commTextSize = 16;
	public float commTextOffset = 10f;
	public int consoleMessageSize = 10;
	public Vector2 consoleMessageInitialOffset = new Vector2(10, 30);
	public float consoleMessageOffset = 10;
	public Texture2D[] killBackgrounds;
	public float killBackgroundTimer = 3;
	public Texture2D[] killImages;
	public float killImageTimer = 3;
	public int killCountForStreak = 5;
	public int killCountForRampage = 10;
	public int killCountForUnstoppable = 15;
	public Texture2D[] killTypeImages;
	public float killTypeImageTimer = 2;
	public Texture2D killTypeBG;
	public Rect killBackgroundRect = new Rect(0, 80, 100, 100);
	public Rect killImageRect = new Rect(0, 0, 75, 50);
	public Vector2 killTextAdjust = new Vector2(-20, -5);
	public Rect killCountRect = new Rect(50, 0, 25, 25);
	public Rect killTypeRect = new Rect(-75, 0, 25, 25);
	public int streakFontSize = 20;
	public int killCountFontSize = 24;
	public float streakAngle = 6;
	public GUIStyle streakStyle;
	public Vector2 captureProgressBarSize = new Vector2(0.25f, 10);
	public float captureProgressBarBottomOffset = 25;
	public float interactOffset = 20;
	public int interactFontSize = 12;
	public float eventOffset = 10;
	public float eventFontSize = 16;
	/// <summary>
	/// Ranges from 0 to 1; it rises while the Voice Comm key is held and falls otherwise, at
	/// commRowFadeSpeed per second.
	/// </summary>
	private float commRowOpacity;
	public GameObject hudObjectPrefab;
	public Texture2D mobileSpawnTex;
	public float firingVisibleTime = 4f;
	public Texture2D itemBarBG;
	public GameObject vehicleHUDCanvasObject;
	public Canvas vehicleHUDCanvas;
	public RectTransform vehicleHudFrame;
	public Image armorBarImage;
	public Image healthBarImage;
	public Image priAmmoImage;
	public Image secAmmoImage;
	public Text priWeaponName;
	public Text secWeaponName;
	public Text priAmmoCount;
	public Text secAmmoCount;
	public Text armorText;
	public Text healthText;
	public Text rangeFinderText;
	public Image reticle;
	public RawImage compass;
	public RectTransform altimeter;
	public RectTransform altimeterHeightIndicator;
	public Text heightText;
	public RectTransform gyroMask;
	public RectTransform gyroscope;
	public LayerMask reticleHitMask;
	public Texture2D dotReticle;
	private float screenScale = 1f;
	private float actualScale = 1f;
	private bool showHUD;
	private bool didShowHUD;
	private bool showMinimap;
	private bool showMatchInfo;
	private bool showMessages;
	private bool showConsumables;
	private bool showKillConsole;
	private bool showRewards;
	private bool showPlayerInfo;
	private bool showChat;
	private bool showObjectives;
	private bool showMissions;
	private bool hasVehicle;
	private bool vehicleIsStationary;
	private bool hasPrimaryWeapon;
	private bool hadPrimaryWeapon;
	private bool hasSecondaryWeapon;
	private bool hadSecondaryWeapon;
	[NonSerialized]
	public Camera theCamera;
	private bool showProgress;
	private HUDObject curProgressObject;
	private float progressBarOpacity;
	private bool progressFadeIn;
	/// <summary>
	/// curProgress eases toward nextProgress at progressFillSpeed per second, so the capture bar
	/// animates instead of jumping.
	/// </summary>
	private float curProgress;
	private float nextProgress;
	private float progressFillSpeed;
	private bool showInteract;
	private object curInteractObject;
	private string interactString;
	private float interactOpacity;
	private PlayerController thePlayerController;
	private Player thePlayer;
	private WeaponsController weaponCtrl;
	private bool animateItemBar;
	private bool barGoingUp;
	private float itemBarProgress;
	private int barNum;
	private EquipmentType barType;
	private bool isInVehicleSpawn;
	private bool wasInVehicleSpawn;
	private bool animateGameMode;
	private float gmProgress;
	private bool animateEvent;
	private bool eventGoingUp;
	private bool animateSecondEvent;
	private bool secondEventGoingUp;
	private float eventProgress;
	private float secondEventProgress;
	private List<GameMessage> gameEvents = new List<GameMessage>(20);
	/// <summary>
	/// While bombArmed is set, the match timer shows bombTime minus the current time instead of the
	/// server's remaining time.
	/// </summary>
	private bool bombArmed;
	private float bombTime;
	private bool event1FadeOut;
	private bool event2FadeOut;
	private GUIStyle msgStyle;
	private string[] roundStrings;
	private ItemReference[] barItems;
	[NonSerialized]
	private InventoryItem[] barInventoryItems;
	private ItemData[] barItemData;
	/// <summary>
	/// Both lists are kept index-aligned with the view's own lists: every insert and removal here
	/// is mirrored by an index-based call on hud, so their order must not diverge.
	/// </summary>
	private List<HUDObject> minimapObjectives;
	private List<HUDObject> screenObjects;
	private bool useNew;
	private Transform cameraTransform;
	private List<KillImage> queuedKillImages = new List<KillImage>();
	private List<KillImage> queuedItemImages = new List<KillImage>();
	private List<KillImage> queuedKillTypeImages = new List<KillImage>();
	private int curKillCount;
	private float curKillCountDisplayTimer;
	public float streakTimerTime = 5;
	private float streakTimer;
	private float killDisplayDelay = 1.5f;
	private float killDisplayTimer;
	private int lastKillMethod;
	private float nextItemBarUpdateTime;
	private float nextBoostUpdateTime;
	private ItemReference[] activeBoosts;
	private int[] boostExpirations;
	private float lastMobileSpawnTime;
	private string[] killMethods;
	private GUIStyle lblStyle;
	private GUIStyle bgStyle;
	private GUIStyle mmStyle;
	private bool isRepaintEvent;
	/// <summary>
	/// Binding labels handed to the view in OnSaveSettings, one per item bar slot in order.
	/// </summary>
	private string[] keyStrings = new string[] { "4", "5", "6", "7", "8", "9", "0" };
	private string consoleMsg;
	private string consoleMsgBG;
	public float rewardDisplayTime = 7.5f;
	public bool showRewardInDeploy;
	public Texture2D[] genericAchievementTextures;
	public Texture2D[] missionStatusTextures;
	private MissionInfo[] missionInfo;
	private PlayerAchievement[] activeMissions;
	private float missionTrackingOpacity = 1f;
	private bool missionTrackingVisible;
	/// <summary>
	/// Achievement id of a mission whose progress just changed, or -1 for none; while set,
	/// missionTrackingTimer counts down from 5 seconds and the list shows that mission.
	/// </summary>
	private int missionTrackingUpdated = -1;
	private float missionTrackingTimer;
	private GUIStyle activeMissionStyle;
	private float lastMissionUpdateTime;
	public List<CombatMessage> damageList = new List<CombatMessage>();
	public List<HealthBarDisplay> healthBars = new List<HealthBarDisplay>();
	public Texture2D barBGTex;
	public Texture2D barFillTex;
	public HUDCtrl hud;
	/// <summary>
	/// Reset to -1 by OnMatchOpened so the first Update of a match pushes the selected slot to the
	/// view.
	/// </summary>
	private int lastSelectedItem;
	private int lastMatchTime;
	private bool didShowMap;
	/// <summary>
	/// Sized by OnBeginGame and OnSpawnedPlayer to the mode's team count, or 1 for solo modes,
	/// before Update compares scores against it.
	/// </summary>
	private int[] lastScores;
	private int lastSeatsTaken;
	private int lastTeam1Count;
	private int lastTeam2Count;
	/// <summary>
	/// Last values pushed to the view; Update compares against them to skip unchanged refreshes.
	/// </summary>
	private int lastHealthPercent;
	private int lastArmorPercent;
	private int lastCurAmmo;
	private int lastRemainAmmo;
	private bool wasZooming;
	private bool wasOverTeammate;
	private bool wasHitMarker;
	private bool wasSprinting;
	/// <summary>
	/// Sample numbers used only to measure label widths: slots 0 and 1 for primary magazine and
	/// reserve, 2 and 3 for secondary.
	/// </summary>
	private int[] ammoCounts = new int[4];
	private float[] ammoWidths = new float[4];
	/// <summary>
	/// -1 polls objectives on the next frame, infinity stops polling, otherwise it holds the time
	/// one second after the last poll.
	/// </summary>
	private float nextMinimapObjectiveUpdateTime;
	private bool[] objectiveActiveStates;
	private float[] objectiveProgress;
	private int[] objectiveTeams;
	private int[] screenObjectIndices;
	private HelicopterController heli;
	private AircraftController aircraft;
	private bool isAerial;
	private bool isChatActive;
	private float lastChatTime;
	/// <summary>
	/// The indices matter: Update skips 1 without a team, 3 without a private chat partner and 4
	/// without a clan.
	/// </summary>
	private string[] chatModes = new string[] { "Public", "Team", "Friend", "Private", "Clan" };
	private int curChatMode;
	private int minimapLayer;

	/// <summary>
	/// Indexed by the vehicle weapon type enum value; it is static and localized in place each time
	/// SetupLocalization runs.
	/// </summary>
	public static string[] vehicleWeaponTypeNames = new string[] { "Main Gun", "Coaxial MG", "Auto Cannon", "Missiles" };
	private static List<DeathIndicator> deathIndicators = new List<DeathIndicator>();
	public static List<HUDObject> hudObjects = new List<HUDObject>();
	/// <summary>
	/// Pre-incremented in AddHUDObject, so after OnMatchOpened sets it to 0 the first object gets
	/// id 1.
	/// </summary>
	public static int nextHOID = -1;
	/// <summary>
	/// Four-slot history where index 3 is newest; each new message shifts the others down and drops
	/// index 0.
	/// </summary>
	private static ConsoleMessage[] consoleMessages = new ConsoleMessage[4];
	private static string emptyString = string.Empty;

	/// <summary>
	/// Only the first instance claims the singleton; a later one returns before touching shared
	/// state. The updateable list is created here, so registerUpdateableGUIs relies on Awake having
	/// run.
	/// </summary>
	public void Awake()
	{
		if (instance != null) return;
		instance = this;
		GameControllerScript.theHudController = this;
		updateableHUDs = new List<IUpdateable>();
		minimapLayer = LayerMask.NameToLayer("MiniMap");
	}

	/// <summary>
	/// Runs after Awake: caches the view, builds the GUI styles used by OnGUI, localizes strings,
	/// configures the reward display and wires the view's chat callbacks back to this class.
	/// </summary>
	public void Start()
	{
		hud = HUDCtrl.theInstance;
		hitDirections = new List<HitDirection>();
		fadeMultiplier = 1f / fadeTime;
		// Team names are overwritten in the array with their translations.
		for (int i = 0; i < teamNames.Length; i++) teamNames[i] = Language.getText(teamNames[i]);
		msgStyle = new GUIStyle(GUIControl.TheSkin.label);
		msgStyle.wordWrap = false;
		msgStyle.padding = new RectOffset(0, 0, 0, 0);
		msgStyle.alignment = TextAnchor.UpperRight;
		msgStyle.richText = true;
		streakStyle.normal.background = null;
		streakStyle = new GUIStyle(GUIControl.TheSkin.label);
		streakStyle.wordWrap = false;
		streakStyle.padding = new RectOffset(0, 0, 0, 0);
		streakStyle.alignment = TextAnchor.MiddleCenter;
		streakStyle.richText = false;
		streakStyle.normal.background = null;
		lblStyle = new GUIStyle(GUIControl.TheSkin.label);
		lblStyle.padding = new RectOffset(2, 2, 1, 1);
		lblStyle.normal.textColor = Color.white;
		lblStyle.normal.background = null;
		bgStyle = new GUIStyle(GUIControl.TheSkin.label);
		bgStyle.normal.background = itemBackground;
		mmStyle = new GUIStyle(GUIControl.TheSkin.label);
		mmStyle.clipping = TextClipping.Clip;
		mmStyle.normal.background = null;
		activeMissionStyle = new GUIStyle(GUIControl.TheSkin.label);
		activeMissionStyle.normal.textColor = Color.white;
		activeMissionStyle.normal.background = null;
		SetupLocalization();
		// The vehicle canvas object is activated here, but its Canvas stays disabled until a
		// mobile vehicle is entered.
		vehicleHUDCanvasObject.SetActive(true);
		vehicleHUDCanvasObject.transform.position = Vector3.zero;
		vehicleHUDCanvas.enabled = false;
		RewardGUI.rewardDisplayTime = rewardDisplayTime;
		RewardGUI.textStyle = new GUIStyle(GUIControl.TheSkin.customStyles[15]);
		RewardGUI.borderStyle = new GUIStyle(GUIControl.TheSkin.customStyles[16]);
		RewardGUI.boxStyle = GUIControl.TheSkin.box;
		hud.chatMessageCallback = OnSendChatMessage;
		hud.chatCancelCallback = OnCancelChat;
	}

	/// <summary>
	/// Per-frame polling. Order matters: visibility flags and chat are settled first, then the
	/// controller, vehicle and weapon references are refreshed before the blocks that read them.
	/// </summary>
	public void Update()
	{
		// Font sizes used only to measure ammo text widths when the weapons change.
		float primaryAmmoFontSize = 32f;
		float remainingAmmoFontSize = 24f;
		// Outside a match the view is still ticked but marked inactive, and nothing else is
		// polled.
		if (!NavMenuViewController.IsInMatch())
		{
			hud.isActive = false;
			hud.OnUpdate();
			return;
		}
		hud.isActive = true;
		if (CameraControllerScript.theInstance != null) theCamera = CameraControllerScript.theInstance.mainCamera;
		else theCamera = null;
		cameraTransform = theCamera != null ? theCamera.transform : null;
		hud.theCamera = theCamera;
		hud.cameraTransform = cameraTransform;
		// didShowHUD keeps last frame's value so the show and hide transitions below fire on one
		// frame each.
		didShowHUD = showHUD;
		showHUD = NavMenuViewController.getMenuState() == MenuState.None;
		if (showHUD) LoopXPAudio();
		// Each flag is recomputed from settings and player state every frame and handed to the
		// view in a single call.
		showMinimap = !GameSettingsController.hideHUD && !GameControllerScript.showMap;
		showMatchInfo = showMinimap && ClientScript.getGameStarted();
		showMessages = showHUD;
		showConsumables = !GameSettingsController.hideHUD && ClientScript.playerIsInGame() && !ClientScript.player.isDead;
		showKillConsole = !GameSettingsController.hideHUD;
		showRewards = !GameSettingsController.hideHUD && ClientScript.getGameStarted();
		showPlayerInfo = !GameSettingsController.hideHUD && thePlayer != null && !thePlayer.isDead;
		// A seat that hides the character also hides the on-foot player info.
		if (thePlayerController != null && thePlayerController.operable != null)
		{
			OperableSeat currentSeat = thePlayerController.operable.getPlayerSeat(thePlayerController);
			if (currentSeat != null && !currentSeat.characterVisible) showPlayerInfo = false;
		}
		showChat = !GameSettingsController.hideChat;
		showObjectives = ClientScript.getGameStarted() && theCamera != null && thePlayerController != null && !thePlayerController.isIronSight();
		showMissions = FeatureManager.achievements && activeMissions != null && activeMissions.Length > 0 && thePlayerController != null;
		hud.SetVisibleStates(showMinimap, showMatchInfo, showMessages, showConsumables, showKillConsole, showRewards, showPlayerInfo, showChat, showObjectives, showMissions);
		if (!showHUD)
		{
			missionTrackingOpacity = 0;
			missionTrackingVisible = false;
		}
		// At the default speed of 5 per second a full fade in or out takes 0.2 s.
		if (InputMapper.GetKey("Voice Comm") && GameControllerScript.allowKeyInput) commRowOpacity = Mathf.Min(commRowOpacity + Time.deltaTime * commRowFadeSpeed, 1f);
		else commRowOpacity = Mathf.Max(commRowOpacity - Time.deltaTime * commRowFadeSpeed, 0f);
		// On the frame the HUD reappears, any unsent chat text held by the network chat is
		// restored into the view's input with its mode, the item bar is force-refreshed and the
		// vehicle canvas is re-evaluated.
		if (showHUD && !didShowHUD)
		{
			if (NetworkChatScript.theInstance.GetChatText() != string.Empty && !GameSettingsController.hideChat)
			{
				SetChatTyping(true);
				curChatMode = NetworkChatScript.theInstance.GetChatMode();
				hud.SetChatMode(curChatMode, chatModes[curChatMode]);
				hud.SetChatText(NetworkChatScript.theInstance.GetChatText());
				NetworkChatScript.theInstance.setChatFocus(false);
			}
			else SetChatTyping(false);
			CheckItemBarRefresh(true);
			HUDCtrl.SetVisible(true);
			vehicleHUDCanvas.enabled = hasVehicle && showHUD && !GameSettingsController.hideHUD && !vehicleIsStationary && !CameraControllerScript.isRocketCam();
		}
		else if (didShowHUD && !showHUD)
		{
			// On the frame the HUD hides, half-typed chat is saved back to the network chat, the
			// view is hidden and the large map is closed.
			if (isChatActive) NetworkChatScript.theInstance.SetChatText(curChatMode, hud.chatInput.text);
			HUDCtrl.SetVisible(false);
			vehicleHUDCanvas.enabled = false;
			GameControllerScript.showMap = false;
		}
		// Arrow keys change the chat mode only while the input is empty. Each unavailable mode is
		// skipped once per check: from Public (0), Right gives Team (1), and without a team it
		// moves on to Friend (2).
		if (isChatActive)
		{
			if (Input.GetKey(KeyCode.UpArrow)) hud.ScrollChat(true);
			else if (Input.GetKey(KeyCode.DownArrow)) hud.ScrollChat(false);
			if (Input.GetKeyDown(KeyCode.RightArrow) && hud.chatInput.text.Length == 0)
			{
				curChatMode = (curChatMode + 1) % chatModes.Length;
				if (curChatMode == 1 && ClientScript.teamID == -1) curChatMode = (curChatMode + 1) % chatModes.Length;
				if (curChatMode == 3 && SocialController.getPrivateChatUser() == null) curChatMode = (curChatMode + 1) % chatModes.Length;
				if (curChatMode == 4 && !SocialController.hasClan()) curChatMode = (curChatMode + 1) % chatModes.Length;
				hud.SetChatMode(curChatMode, chatModes[curChatMode]);
			}
			else if (Input.GetKeyDown(KeyCode.LeftArrow) && hud.chatInput.text.Length == 0)
			{
				// Adding Length minus 1 before the modulo keeps the index non-negative: from 0 it
				// gives 4, which without a clan drops to 3, and without a private partner to 2.
				curChatMode = (curChatMode + chatModes.Length - 1) % chatModes.Length;
				if (curChatMode == 4 && !SocialController.hasClan()) curChatMode = (curChatMode + chatModes.Length - 1) % chatModes.Length;
				if (curChatMode == 3 && SocialController.getPrivateChatUser() == null) curChatMode = (curChatMode + chatModes.Length - 1) % chatModes.Length;
				if (curChatMode == 1 && ClientScript.teamID == -1) curChatMode = (curChatMode + chatModes.Length - 1) % chatModes.Length;
				hud.SetChatMode(curChatMode, chatModes[curChatMode]);
			}
		}
		// With tracking on, the list stays opaque but hides while the player list is open unless
		// an update popup runs. With tracking off, it shows only with the player list or a popup
		// and fades at 3 per second, about a third of a second end to end.
		if (GameSettingsController.missionTracking)
		{
			missionTrackingOpacity = 1;
			showMissions = showMissions && (!showPlayers || missionTrackingUpdated != -1);
		}
		else
		{
			showMissions = showMissions && (showPlayers || missionTrackingUpdated != -1);
			if (missionTrackingVisible || missionTrackingUpdated != -1) missionTrackingOpacity = Mathf.Min(1f, missionTrackingOpacity + Time.deltaTime * 3);
			else missionTrackingOpacity = Mathf.Max(0f, missionTrackingOpacity - Time.deltaTime * 3);
		}
		// When the five-second popup runs out, the visibility filter drops back to the
		// settings-based rule.
		if (missionTrackingUpdated != -1)
		{
			missionTrackingTimer -= Time.deltaTime;
			if (missionTrackingTimer <= 0)
			{
				missionTrackingUpdated = -1;
				showMissions = showMissions && (showPlayers || GameSettingsController.missionTracking);
			}
		}
		// Every ten seconds, timed missions get their remaining time refreshed in the title; an
		// expired one is failed locally and labelled as failed.
		if (Time.time > lastMissionUpdateTime && activeMissions != null)
		{
			lastMissionUpdateTime = Time.time + 10;
			for (int missionIndex = 0; missionIndex < activeMissions.Length; missionIndex++)
			{
				PlayerAchievement mission = activeMissions[missionIndex];
				if (mission != null && mission.achievement.lifetime == AchievementLifetime.Timed && !mission.IsCompleted && !mission.IsFailed)
				{
					float timeRemaining = mission.GetTimeRemaining();
					if (timeRemaining > 0) missionInfo[missionIndex].name = mission.achievement.achievementName + " (" + StoreManager.formatExpiration(mission.GetTimeRemaining()) + ")";
					else
					{
						mission.LocalFail();
						missionInfo[missionIndex].name = mission.achievement.achievementName + " (Failed)";
					}
				}
			}
		}
		if (ReferenceEquals(hud, null))
		{
			return;
		}
		float angle = 0;
		// hadPlayerController and hadVehicle hold last frame's state, so entering or leaving can
		// be detected after the references are refreshed below.
		bool hadPlayerController = thePlayerController != null;
		thePlayerController = GameControllerScript.thePlayerController;
		bool hadVehicle = hasVehicle;
		if (thePlayerController != null)
		{
			thePlayer = ClientScript.players[thePlayerController.networkPlayerScript.playerID];
			weaponCtrl = thePlayerController.getWeaponsController();
			hasVehicle = thePlayerController.operable != null;
		}
		else
		{
			thePlayer = null;
			weaponCtrl = null;
			hasVehicle = false;
		}
		// Stationary emplacements get no vehicle canvas; it is shown only for mobile vehicles,
		// with the HUD visible and outside rocket camera.
		if (hasVehicle != hadVehicle)
		{
			vehicleIsStationary = hasVehicle && thePlayerController != null && thePlayerController.operable != null && thePlayerController.operable.operableBehavior != null && thePlayerController.operable.operableBehavior.GetType() == typeof(StationaryController);
			vehicleHUDCanvas.enabled = hasVehicle && showHUD && !GameSettingsController.hideHUD && !vehicleIsStationary && !CameraControllerScript.isRocketCam();
			Debug.LogWarning("turning on/off vehicle hud!");
		}
		OperableSeat seat = null;
		if (hasVehicle)
		{
			// Work done once on entering a vehicle: choose the reticle, show only the weapon
			// widgets the vehicle has, and detect aircraft for the altimeter and gyro.
			if (!hadVehicle)
			{
				Debug.LogWarning("entered vehicle!");
				seat = thePlayerController.operable.getPlayerSeat(thePlayerController);
				// Seats with weapon-aligned reticles get no fixed reticle. Otherwise the seat's
				// own texture is used; without one, a Standard camera falls back to the gun
				// reticle cut as a 32 by 32 rectangle, and other cameras to the rocket reticle at
				// its full size.
				if (seat != null && !seat.useWeaponAlignedReticle)
				{
					OperableCameraType cameraType = seat.primCameraType;
					Texture2D reticleTexture = null;
					int halfWidth = 0;
					int halfHeight = 0;
					if (cameraType == OperableCameraType.Standard)
					{
						if (seat.reticle != null)
						{
							reticleTexture = seat.reticle;
							halfWidth = reticleTexture.width / 2;
							halfHeight = reticleTexture.height / 2;
						}
						else
						{
							reticleTexture = thePlayerController.gunReticle;
							halfWidth = halfHeight = 16;
						}
					}
					else if (seat.reticle != null)
					{
						reticleTexture = seat.reticle;
						halfWidth = reticleTexture.width / 2;
						halfHeight = reticleTexture.height / 2;
					}
					else
					{
						reticleTexture = thePlayerController.rocketReticle;
						halfWidth = reticleTexture.width / 2;
						halfHeight = reticleTexture.height / 2;
					}
					if (reticleTexture == null) reticle.enabled = false;
					else
					{
						reticle.sprite = Sprite.Create(reticleTexture, new Rect(0, 0, halfWidth * 2, halfHeight * 2), new Vector2(halfWidth, halfHeight));
						reticle.enabled = true;
					}
				}
				else reticle.enabled = false;
				hasPrimaryWeapon = weaponCtrl != null && weaponCtrl.primaryHUDTexture != null;
				hasSecondaryWeapon = weaponCtrl != null && weaponCtrl.secondaryHUDTexture != null;
				priAmmoImage.gameObject.SetActive(hasPrimaryWeapon);
				priAmmoCount.gameObject.SetActive(hasPrimaryWeapon);
				priWeaponName.gameObject.SetActive(hasPrimaryWeapon);
				// The weapon type enum value indexes vehicleWeaponTypeNames; with no weapons
				// controller the first name is used.
				int weaponTypeIndex = weaponCtrl != null ? (int)weaponCtrl.primaryVehicleWeaponType : 0;
				priWeaponName.text = vehicleWeaponTypeNames[weaponTypeIndex];
				secAmmoImage.gameObject.SetActive(hasSecondaryWeapon);
				secAmmoCount.gameObject.SetActive(hasSecondaryWeapon);
				secWeaponName.gameObject.SetActive(hasSecondaryWeapon);
				weaponTypeIndex = weaponCtrl != null ? (int)weaponCtrl.secondaryVehicleWeaponType : 0;
				secWeaponName.text = vehicleWeaponTypeNames[weaponTypeIndex];
				hud.OnEnterVehicle(vehicleIsStationary);
				if (thePlayerController.operable.operableBehavior != null)
				{
					if (thePlayerController.operable.operableBehavior.GetType() == typeof(HelicopterController))
					{
						isAerial = true;
						heli = thePlayerController.operable.operableBehavior as HelicopterController;
					}
					else if (thePlayerController.operable.operableBehavior.GetType() == typeof(AircraftController))
					{
						isAerial = true;
						aircraft = thePlayerController.operable.operableBehavior as AircraftController;
					}
				}
				else
				{
					isAerial = false;
					aircraft = null;
					heli = null;
				}
				altimeter.gameObject.SetActive(isAerial);
				gyroMask.gameObject.SetActive(isAerial);
			}
			// Compass scroll: yaw becomes a fraction of a turn, shifted by 0.707 and wrapped into
			// 0 to 1. At 90 degrees this gives 0.25 + 0.707 = 0.957; at 180 it gives 1.207,
			// wrapped to 0.207.
			angle = 0;
			if (theCamera != null) angle = cameraTransform.eulerAngles.y / 360f;
			angle += 0.707f;
			if (angle > 1f) angle--;
			else if (angle < 0) angle++;
			Rect compassRect = compass.uvRect;
			compassRect.x = angle;
			compass.uvRect = compassRect;
			if (isAerial)
			{
				Vector3 bodyAngles = default(Vector3);
				if (heli != null) bodyAngles = heli.heloBody.localEulerAngles;
				else if (aircraft != null) bodyAngles = aircraft.aircraftBody.localEulerAngles;
				// Altitude maps -25 to 250 m onto 0 to 1, and the indicator's anchors are centred
				// on that fraction while keeping their height; at 112 m the fraction is 137/275,
				// about 0.5.
				int height = (int)thePlayerController.operable.getRootPosition().y;
				Vector2 indicatorSize = altimeterHeightIndicator.anchorMax - altimeterHeightIndicator.anchorMin;
				float heightFraction = Mathf.Clamp01(Mathf.InverseLerp(-25, 250, height));
				Vector2 anchorMin = altimeterHeightIndicator.anchorMin;
				anchorMin.y = heightFraction - indicatorSize.y / 2;
				altimeterHeightIndicator.anchorMin = anchorMin;
				Vector2 anchorMax = altimeterHeightIndicator.anchorMax;
				anchorMax.y = altimeterHeightIndicator.anchorMin.y + indicatorSize.y;
				altimeterHeightIndicator.anchorMax = anchorMax;
				heightText.text = height.ToString() + "m";
				heightText.fontSize = (int)(11f * uiScale);
				// The gyro mask rolls opposite to the body's roll.
				Vector3 gyroAngles = gyroMask.localEulerAngles;
				gyroAngles.z = -bodyAngles.z;
				gyroMask.localEulerAngles = gyroAngles;
				// Camera pitch is folded into -40 to 40 degrees: 350 becomes -10, values above 180
				// up to 320 clamp to -40, and values above 40 up to 180 clamp to 40. At -10 the
				// fraction is 0.375, moving the gyroscope to -0.125 of its height.
				float pitch = cameraTransform.localEulerAngles.x;
				if (pitch > 320) pitch = -360 + pitch;
				else if (pitch > 180) pitch = -40;
				else if (pitch > 40) pitch = 40;
				float pitchFraction = Mathf.InverseLerp(-40, 40, pitch);
				float gyroOffset = -gyroscope.rect.height / 2 + gyroscope.rect.height * pitchFraction;
				Vector2 offsetMax = gyroscope.offsetMax;
				offsetMax.y = gyroOffset;
				gyroscope.offsetMax = offsetMax;
				Vector2 offsetMin = gyroscope.offsetMin;
				offsetMin.y = gyroOffset;
				gyroscope.offsetMin = offsetMin;
			}
			// Passenger labels are rebuilt only when the occupied-seat count changes; empty seats
			// and the viewer's own seat give empty strings, other occupants get a plus sign before
			// their name.
			if (thePlayerController.operable.seatsTaken != lastSeatsTaken)
			{
				string[] passengers = new string[thePlayerController.operable.seats.Length];
				for (int seatIndex = 0; seatIndex < thePlayerController.operable.seats.Length; seatIndex++)
				{
					seat = thePlayerController.operable.seats[seatIndex];
					if (seat != null && seat.playerController != null && seat.playerController != thePlayerController) passengers[seatIndex] = "+" + seat.playerController.playerName;
					else passengers[seatIndex] = string.Empty;
				}
				hud.OnVehiclePassengerChanged(passengers);
			}
			lastSeatsTaken = thePlayerController.operable.seatsTaken;
		}
		else if (hadVehicle)
		{
			// Leaving a vehicle clears the aircraft references and the vehicle reticle sprite
			// before telling the view.
			isAerial = false;
			heli = null;
			aircraft = null;
			reticle.sprite = null;
			reticle.enabled = false;
			hud.OnExitVehicle();
			Debug.LogWarning("exited vehicle!");
		}
		if (FPSCounter.changed) hud.UpdateStats(FPSCounter.infoText);
		int selectedSlot = GameSettingsController.currentSlot;
		// The slot number is offset by 19 to get the view's item bar index, the same offset
		// UpdateConsumableCount uses.
		if (selectedSlot != lastSelectedItem) hud.SetSelectedItem(selectedSlot - 19);
		lastSelectedItem = selectedSlot;
		// An armed bomb replaces the match clock with its own countdown. The view is told only
		// when the whole-second value changes, and the flag marks the last minute.
		int matchTime;
		if (bombArmed) matchTime = (int)(bombTime - Time.time);
		else matchTime = (int)ClientScript.theInstance.getTimeRemaining();
		if (matchTime != lastMatchTime)
		{
			hud.UpdateMatchTimer(ClientScript.formatTime(matchTime), matchTime < 60);
			lastMatchTime = matchTime;
		}
		// The map is fitted into a 750 box: extents 200 by 100 give aspect 2, so on a 16:9 screen
		// the width is 750 × 1.78 ≈ 1333 and the height about 667. Maps taller than wide are
		// turned -90 degrees with the aspect inverted, and some rough map rotations override that
		// angle.
		if (GameControllerScript.showMap && !didShowMap)
		{
			Rect mapRect = new Rect(0, 0, 750, 750);
			float mapAspect = MiniMap.mapBounds.extents.x / MiniMap.mapBounds.extents.z;
			float screenAspect = 1f * Screen.width / Screen.height;
			hud.GetScaleFactor();
			if (mapAspect < 1)
			{
				angle = -90;
				mapAspect = 1f / mapAspect;
			}
			float mapWidth = mapRect.height * Mathf.Min(mapAspect, screenAspect);
			float mapHeight = mapWidth / mapAspect;
			mapRect.width = mapWidth;
			mapRect.height = mapHeight;
			if (MiniMap.roughMapRotation >= 90 && MiniMap.roughMapRotation < 180) angle = -MiniMap.roughMapRotation;
			else if (MiniMap.roughMapRotation >= 270 && MiniMap.roughMapRotation < 360) angle = MiniMap.roughMapRotation;
			hud.ShowLargeMap(mapDisplay, mapRect, angle);
		}
		else if (didShowMap && !GameControllerScript.showMap) hud.HideLargeMap();
		didShowMap = GameControllerScript.showMap;
		if (thePlayerController != null)
		{
			// With more than one team every team's score is checked; otherwise the viewer's own
			// score goes into slot 0.
			if (ClientScript.getGameStarted())
			{
				bool scoresChanged = false;
				if (ClientScript.teamCount > 1)
				{
					for (int team = 0; team < ClientScript.teamCount; team++)
					{
						if (ClientScript.teamScore[team] != lastScores[team])
						{
							lastScores[team] = ClientScript.teamScore[team];
							scoresChanged = true;
						}
					}
				}
				else if (thePlayer != null && thePlayer.score != lastScores[0])
				{
					lastScores[0] = thePlayer.score;
					scoresChanged = true;
				}
				if (scoresChanged)
				{
					// Each fraction is score over the mode's score limit: 50 of 200 gives 0.25.
					float[] scoreFractions = new float[lastScores.Length];
					for (int scoreIndex = 0; scoreIndex < lastScores.Length; scoreIndex++) scoreFractions[scoreIndex] = 1f * lastScores[scoreIndex] / GameControllerScript.gameModeController.getScoreLimit();
					hud.UpdateScores(lastScores, scoreFractions);
				}
			}
			// The bar eases at a speed equal to the size of the latest jump per second, so any
			// change is reached in about one second: 0.2 to 0.6 moves at 0.4 per second. The bar
			// closes once the viewer is dead or gone.
			if (showProgress)
			{
				curProgress = Mathf.MoveTowards(curProgress, nextProgress, progressFillSpeed * Time.deltaTime);
				if (curProgressObject.GetProgress() != nextProgress)
				{
					progressFillSpeed = Mathf.Abs(curProgressObject.GetProgress() - nextProgress);
					nextProgress = curProgressObject.GetProgress();
				}
				hud.SetProgress(curProgress, (int)curProgressObject.curTeam);
				if (curProgressObject.team1Count != lastTeam1Count || curProgressObject.team2Count != lastTeam2Count)
				{
					lastTeam1Count = curProgressObject.team1Count;
					lastTeam2Count = curProgressObject.team2Count;
					hud.SetProgressPlayerCount(lastTeam1Count, lastTeam2Count);
				}
				if (thePlayer != null && thePlayer.isDead || thePlayer == null) HideProgress();
			}
			if (thePlayer != null)
			{
				// The health fraction comes from the player's damage field over the controller's
				// max health. Armor is -1 on foot, or the vehicle's health fraction inside one.
				float healthFraction = thePlayer.damage * 1f / thePlayerController.maxHealth;
				float armorFraction = !(hasVehicle && thePlayerController.operable != null) ? -1 : thePlayerController.operable.spawnable.health * 1f / thePlayerController.operable.spawnable.maxHealth;
				int healthPercent = Mathf.RoundToInt(healthFraction * 100);
				int armorPercent = Mathf.RoundToInt(armorFraction * 100);
				float primaryStatus = 1;
				float secondaryStatus = 1;
				hadPrimaryWeapon = hasPrimaryWeapon;
				hadSecondaryWeapon = hasSecondaryWeapon;
				lastPrimaryWeaponType = primaryWeaponType;
				lastSecondaryWeaponType = secondaryWeaponType;
				int currentAmmo = 0;
				int remainingAmmo = 0;
				// A magazine of 30 with 10 fired, 4 clips and 50 fired in total gives current 20
				// and reserve 120 - 50 - 20 = 50. Melee weapons show a dash and no reserve, and
				// zero or less shows a dash.
				if (hasPrimaryWeapon)
				{
					currentAmmo = weaponCtrl.primaryAmmoCount - weaponCtrl.primaryAmmoCounter;
					remainingAmmo = weaponCtrl.primaryAmmoCount * weaponCtrl.primaryClips - weaponCtrl.primaryTotalAmmoCounter - currentAmmo;
				}
				if (remainingAmmo != lastRemainAmmo || currentAmmo != lastCurAmmo)
				{
					lastCurAmmo = currentAmmo;
					lastRemainAmmo = remainingAmmo;
					if (weaponCtrl != null && weaponCtrl.currentGun != null) SetPlayerAmmo(weaponCtrl.currentGun.type != WeaponType.Melee ? (currentAmmo <= 0 ? "-/" : currentAmmo.ToString() + "/") : "-", weaponCtrl.currentGun.type != WeaponType.Melee ? (remainingAmmo <= 0 ? "-" : remainingAmmo.ToString()) : emptyString);
				}
				if (weaponCtrl != null)
				{
					primaryStatus = weaponCtrl.getPrimaryWeaponStatus();
					secondaryStatus = weaponCtrl.getSecondaryWeaponStatus();
					hasPrimaryWeapon = weaponCtrl.primaryHUDTexture != null;
					hasSecondaryWeapon = weaponCtrl.secondaryHUDTexture != null;
					if (hasVehicle)
					{
						// Vehicle weapons use icon 9 at a fire rate of 0.5 or more and 8 below;
						// both indices are clamped to the icon array afterwards.
						primaryWeaponType = weaponCtrl.primaryWeaponFireRate >= 0.5f ? 9 : 8;
						secondaryWeaponType = weaponCtrl.secondaryWeaponFireRate >= 0.5f ? 9 : 8;
					}
					else
					{
						if (weaponCtrl.currentGun != null) primaryWeaponType = (int)weaponCtrl.currentGun.type;
						else primaryWeaponType = 0;
						secondaryWeaponType = 0;
					}
					hud.SetWeaponReload(primaryStatus, secondaryStatus);
				}
				else
				{
					hasPrimaryWeapon = hasSecondaryWeapon = false;
					primaryWeaponType = secondaryWeaponType = 0;
				}
				primaryWeaponType = Mathf.Clamp(primaryWeaponType, 0, weaponIcons.Length - 1);
				secondaryWeaponType = Mathf.Clamp(secondaryWeaponType, 0, weaponIcons.Length - 1);
				// Any change of weapon presence or icon re-enables the widgets and re-measures the
				// ammo box; setting lastCurAmmo to int.MinValue forces the ammo text to refresh on
				// the next frame.
				if (hasPrimaryWeapon != hadPrimaryWeapon || hadSecondaryWeapon != hasSecondaryWeapon || lastPrimaryWeaponType != primaryWeaponType || lastSecondaryWeaponType != secondaryWeaponType)
				{
					hud.SetWeaponsEnabled(hasPrimaryWeapon, hasSecondaryWeapon, primaryWeaponType, secondaryWeaponType);
					lastCurAmmo = int.MinValue;
					if (hasPrimaryWeapon)
					{
						// Width is measured for ten times the magazine size, so 30 is measured as
						// 300, and the reserve as magazine size times the spare clips.
						ammoCounts[0] = weaponCtrl.primaryAmmoCount * 10;
						ammoCounts[1] = weaponCtrl.primaryAmmoCount * (weaponCtrl.primaryClips - 1);
						lblStyle.fontSize = (int)primaryAmmoFontSize;
						ammoWidths[0] = lblStyle.CalcSize(new GUIContent(ammoCounts[0].ToString())).x;
						lblStyle.fontSize = (int)remainingAmmoFontSize;
						ammoWidths[1] = lblStyle.CalcSize(new GUIContent(ammoCounts[1].ToString())).x;
					}
					if (hasSecondaryWeapon)
					{
						ammoCounts[2] = weaponCtrl.secondaryAmmoCount * 10;
						ammoCounts[3] = weaponCtrl.secondaryAmmoCount * (weaponCtrl.secondaryClips - 1);
						lblStyle.fontSize = (int)primaryAmmoFontSize;
						ammoWidths[2] = lblStyle.CalcSize(new GUIContent(ammoCounts[2].ToString())).x;
						lblStyle.fontSize = (int)remainingAmmoFontSize;
						ammoWidths[3] = lblStyle.CalcSize(new GUIContent(ammoCounts[3].ToString())).x;
					}
					if (hasPrimaryWeapon || hasSecondaryWeapon) hud.UpdateAmmoBox(ammoWidths);
				}
				float cutoff = 0;
				// In a mobile vehicle the bars are drawn through the material's _Cutoff: armor at
				// 75% gives cutoff 0.25, and a full bar clamps to 0.01. The last-percent fields
				// are stored only in the on-foot branch, so the vehicle branch also refreshes the
				// range finder on every frame where the percents differ from them.
				if (healthPercent != lastHealthPercent || armorPercent != lastArmorPercent)
				{
					if (hasVehicle && !vehicleIsStationary)
					{
						cutoff = 1 - armorFraction;
						cutoff = Mathf.Max(cutoff, 0.01f);
						armorBarImage.material.SetFloat("_Cutoff", cutoff);
						if (thePlayerController != null && thePlayerController.operable != null) armorText.text = thePlayerController.operable.spawnable.health + " / " + thePlayerController.operable.spawnable.maxHealth;
						cutoff = 1 - healthFraction;
						cutoff = Mathf.Max(cutoff, 0.01f);
						healthBarImage.material.SetFloat("_Cutoff", cutoff);
						healthText.text = healthPercent.ToString("D") + "%";
						// Range is measured to the trajectory arc marker when the primary weapon
						// has one, otherwise to the aim target point; 1500 m or more shows
						// nothing, and shorter ranges are floored to whole meters.
						float range = float.PositiveInfinity;
						if (weaponCtrl != null && weaponCtrl.primaryTrajectoryArc != null) range = (weaponCtrl.primaryTrajectoryArc.sphere.transform.position - GameControllerScript.thePlayerController.theCharacter.transform.position).magnitude;
						else range = (GameControllerScript.thePlayerController.targetPoint - GameControllerScript.thePlayerController.theCharacter.transform.position).magnitude;
						if (range >= 1500) rangeFinderText.text = string.Empty;
						else rangeFinderText.text = Mathf.Floor(range).ToString() + "m";
					}
					else
					{
						lastHealthPercent = healthPercent;
						lastArmorPercent = armorPercent;
						SetPlayerHealth(healthPercent.ToString("D") + "%", armorPercent.ToString("D") + "%");
					}
				}
				// Vehicle text is resized each frame to 12 points times the current scale.
				if (hasVehicle)
				{
					int fontSize = (int)(12f * actualScale);
					armorText.fontSize = fontSize;
					healthText.fontSize = fontSize;
					rangeFinderText.fontSize = fontSize;
					priWeaponName.fontSize = fontSize;
					priAmmoCount.fontSize = fontSize;
					secWeaponName.fontSize = fontSize;
					secAmmoCount.fontSize = fontSize;
					string ammoText = null;
					// The ammo gauge shows reload progress while reloading and the magazine fill
					// otherwise: 20 of 30 left gives 0.667, drawn as cutoff 0.333. Main guns and
					// projectile launchers show the total rounds left; other weapons show magazine
					// and reserve.
					if (hasPrimaryWeapon)
					{
						if (weaponCtrl.isReloadingPrimary()) cutoff = primaryStatus;
						else cutoff = 1f * (weaponCtrl.primaryAmmoCount - weaponCtrl.primaryAmmoCounter) / weaponCtrl.primaryAmmoCount;
						cutoff = Mathf.Max(1 - cutoff, 0.01f);
						priAmmoImage.material.SetFloat("_Cutoff", cutoff);
						if (weaponCtrl.primaryVehicleWeaponType == VehicleWeaponType.MainGun || weaponCtrl.primaryVehicleWeaponType == VehicleWeaponType.Projectiles)
						{
							currentAmmo = weaponCtrl.primaryAmmoCount * weaponCtrl.primaryClips - weaponCtrl.primaryTotalAmmoCounter;
							if (vehicleIsStationary) SetPlayerAmmo(currentAmmo <= 0 ? "-/" : currentAmmo.ToString() + "/", remainingAmmo <= 0 ? "-" : remainingAmmo.ToString());
							else priAmmoCount.text = currentAmmo != 0 ? currentAmmo.ToString() : "-";
						}
						else
						{
							currentAmmo = weaponCtrl.primaryAmmoCount - weaponCtrl.primaryAmmoCounter;
							ammoText = currentAmmo <= 0 ? "- / " : currentAmmo.ToString() + " / ";
							remainingAmmo = weaponCtrl.primaryAmmoCount * weaponCtrl.primaryClips - weaponCtrl.primaryTotalAmmoCounter - currentAmmo;
							ammoText = ammoText + (remainingAmmo <= 0 ? "-" : remainingAmmo.ToString());
							if (vehicleIsStationary) SetPlayerAmmo(currentAmmo <= 0 ? "-/" : currentAmmo.ToString() + "/", remainingAmmo <= 0 ? "-" : remainingAmmo.ToString());
							else priAmmoCount.text = ammoText;
						}
					}
					if (hasSecondaryWeapon)
					{
						if (weaponCtrl.isReloadingSecondary()) cutoff = secondaryStatus;
						else cutoff = 1f * (weaponCtrl.secondaryAmmoCount - weaponCtrl.secondaryAmmoCounter) / weaponCtrl.secondaryAmmoCount;
						cutoff = Mathf.Max(1 - cutoff, 0.01f);
						secAmmoImage.material.SetFloat("_Cutoff", cutoff);
						if (weaponCtrl.secondaryVehicleWeaponType == VehicleWeaponType.MainGun || weaponCtrl.secondaryVehicleWeaponType == VehicleWeaponType.Projectiles)
						{
							currentAmmo = weaponCtrl.secondaryAmmoCount * weaponCtrl.secondaryClips - weaponCtrl.secondaryTotalAmmoCounter;
							secAmmoCount.text = currentAmmo != 0 ? currentAmmo.ToString() : "-";
						}
						else
						{
							currentAmmo = weaponCtrl.secondaryAmmoCount - weaponCtrl.secondaryAmmoCounter;
							ammoText = currentAmmo <= 0 ? "- / " : currentAmmo.ToString() + " / ";
							remainingAmmo = weaponCtrl.secondaryAmmoCount * weaponCtrl.secondaryClips - weaponCtrl.secondaryTotalAmmoCounter - currentAmmo;
							ammoText = ammoText + (remainingAmmo <= 0 ? "-" : remainingAmmo.ToString());
							secAmmoCount.text = ammoText;
						}
					}
				}
			}
			CheckUpdateActiveBoosts();
			// The reticle is rebuilt only when the vehicle, zoom, teammate, hit-marker or sprint
			// state changes; a hit marker lasts 0.2 s after the last hit.
			bool zooming = thePlayerController.isZooming() || thePlayerController.isIronSight();
			bool overTeammate = PlayerController.reticleOverTeammate;
			bool hitMarker = Time.time - thePlayerController.hitMarkerTime < 0.2f;
			bool sprinting = thePlayerController.isSprinting();
			// Crosshair spread in pixels grows with spread and with screen height over 500 and
			// shrinks with field of view, with a floor of 5: spread 2 at 60 degrees on a
			// 1000-pixel screen gives 4, raised to 5.
			int spread = (int)(thePlayerController.spreadAmount * 60f / thePlayerController.fieldOfView * (Screen.height / 500f));
			if (spread < 5) spread = 5;
			if (zooming && !wasZooming) hud.SetScopeTexture(weaponCtrl.scopeTexture, true);
			if (zooming != wasZooming) hud.OnToggleZoom(zooming);
			if (hasVehicle != hadVehicle || zooming != wasZooming || overTeammate != wasOverTeammate || hitMarker != wasHitMarker || sprinting != wasSprinting) hud.SetWeaponReticle(hasVehicle, zooming, hitMarker, overTeammate, !sprinting);
			if (!hasVehicle && !sprinting && !zooming) hud.UpdateCrosshairSpread(spread, (int)thePlayerController.getReticlePosition().y);
			wasZooming = zooming;
			wasOverTeammate = overTeammate;
			wasHitMarker = hitMarker;
			wasSprinting = sprinting;
			// The mobile spawn timer is fed the last time a mobile spawn point existed.
			if (MobileSpawnPoint.currentSpawn != null) lastMobileSpawnTime = Time.time;
			hud.UpdateMobileSpawnTimer(lastMobileSpawnTime);
			if (Time.time > nextMinimapObjectiveUpdateTime) UpdateMinimapObjectives();
		}
		else if (hadPlayerController)
		{
			// When the controller disappears, the reticle is cleared and the capture bar hidden,
			// once on that frame.
			hud.SetWeaponReticle(false, false, false, false, false);
			HideProgress();
		}
		hud.OnUpdate();
	}

	/// <summary>
	/// Converts a screen position with y measured downward into an offset from the screen centre
	/// with y up; on 1920 by 1080, (1060, 440) becomes (100, 100). Both offsets of the frame get
	/// that value.
	/// </summary>
	public void updateVehicleHUDFrame(Vector2 pos)
	{
		Vector2 offset = new Vector2(pos.x - Screen.width / 2, Screen.height / 2 - pos.y);
		vehicleHudFrame.offsetMin = vehicleHudFrame.offsetMax = offset;
	}

	/// <summary>
	/// Ticks registered updateables in reverse so null entries can be removed in place, then
	/// positions minimap markers, then screen markers.
	/// </summary>
	public void LateUpdate()
	{
		for (int i = updateableHUDs.Count - 1; i >= 0; i--)
		{
			IUpdateable updateable = updateableHUDs[i];
			if (updateable != null) updateable.DoLateUpdate();
			else updateableHUDs.RemoveAt(i);
		}
		HUDObject hudObject;
		// Marker size follows the minimap camera's orthographic size: 200 × 0.015 = 3 on the small
		// map, with objectSizeInLargeMap used instead while the large map is open.
		if (hudObjects.Count > 0 && thePlayerController != null)
		{
			Color color = default(Color);
			Color ownColor = new Color(0, 0.8f, 0, 1);
			Player player = null;
			float objectSize;
			if (GameControllerScript.showMap) objectSize = MiniMapController.theCamera.orthographicSize * objectSizeInLargeMap;
			else objectSize = MiniMapController.theCamera.orthographicSize * objectSizeInMap;
			// Every marker's height is the top of the map bounds plus the object's
			// heightInMinimap.
			float mapTop = MiniMap.mapBounds.max.y;
			Vector3 scale = default(Vector3);
			Vector3 position = default(Vector3);
			Quaternion flatRotation = Quaternion.Euler(90, 0, 0);
			Vector3 angles;
			bool isOwn;
			bool isTeammate;
			bool inVehicle;
			int team;
			hud.SetReticlePosition(thePlayerController.GetAimScreenPosition());
			for (int i = hudObjects.Count - 1; i >= 0; i--)
			{
				hudObject = hudObjects[i];
				if (hudObject == null)
				{
					hudObjects.RemoveAt(i);
					continue;
				}
				// Inactive objects are skipped unless alwaysDraw is set, and any object off the
				// minimap layer is moved onto it together with its children.
				if (!hudObject.alwaysDraw && (!hudObject.isActive || !hudObject.gameObject.activeInHierarchy)) continue;
				if (hudObject.gameObject.layer != minimapLayer)
				{
					LogMgr.Log("setting layer recursively on " + hudObject.gameObject.name);
					RCUtils.setLayerRecursively(hudObject.transform, minimapLayer);
				}
				angles = hudObject.minimapTransform.eulerAngles;
				// Player markers: the viewer in green, teammates in friend, clan or team color,
				// enemies only within firingVisibleTime of their last shot or with radar, placed
				// at the shot's position and heading. Players in vehicles are hidden; vehicles are
				// drawn by the operable branch. Scale is 0.8, 1 and 1.2 of the marker size, e.g.
				// 2.4, 3 and 3.6.
				if (hudObject.isPlayerObject && hudObject.networkPlayer != null)
				{
					if (hudObject.networkPlayer.playerID >= ClientScript.players.Length || hudObject.networkPlayer.playerID < 0) continue;
					player = ClientScript.players[hudObject.networkPlayer.playerID];
					if (player == null) continue;
					isOwn = thePlayerController.networkPlayerScript.playerID == hudObject.networkPlayer.playerID;
					isTeammate = thePlayerController.teamID == hudObject.networkPlayer.teamID && thePlayerController.teamID != -1;
					inVehicle = hudObject.networkPlayer.thePlayerController.operable != null;
					team = hudObject.networkPlayer.teamID;
					angles.x = 90;
					angles.z = 0;
					hudObject.minimapTransform.localPosition = Vector3.zero;
					if (inVehicle) color = Color.clear;
					else if (isOwn)
					{
						color = ownColor;
						position = hudObject.minimapTransform.position;
						// The local player's heading comes from the camera yaw; other viewed
						// players use their character transform.
						angles.y = hudObject.networkPlayer.playerID != ClientScript.playerID ? hudObject.networkPlayer.thePlayerController.theCharacter.myTransform.eulerAngles.y : hudObject.networkPlayer.thePlayerController.theCharacter.getCameraRotatonY();
					}
					else if (isTeammate)
					{
						if (player.isFriend) color = friendColor;
						else if (player.isClan) color = clanColor;
						else color = teamColors[thePlayerController.teamID];
						position = hudObject.minimapTransform.position;
						angles.y = hudObject.networkPlayer.thePlayerController.theCharacter.myTransform.eulerAngles.y;
					}
					else if (Time.time - hudObject.networkPlayer.lastFire < firingVisibleTime || GameControllerScript.hasRadar)
					{
						color = team != -1 ? teamColors[team] : Color.red;
						position = hudObject.networkPlayer.lastFirePosition;
						angles.y = hudObject.networkPlayer.lastFireRotationY;
					}
					else color = Color.clear;
					position.y = mapTop + hudObject.heightInMinimap;
					// The viewer's own marker is lifted 0.1 above the rest.
					if (isOwn) position.y = position.y + 0.1f;
					scale = new Vector3(objectSize * 0.8f, objectSize, objectSize * 1.2f);
					hudObject.minimapTransform.eulerAngles = angles;
				}
				else if (hudObject.operable != null)
				{
					// Vehicle markers: the viewer's own, teammates' and team -1 vehicles are shown
					// at their root position; enemy vehicles only after firing recently or with
					// radar, at their last fire position. The rotation is forced flat with x at 90
					// and z at 0.
					isOwn = thePlayerController.operable == hudObject.operable;
					isTeammate = thePlayerController.teamID == hudObject.operable.teamID && thePlayerController.teamID != -1;
					inVehicle = true;
					team = hudObject.operable.teamID;
					if (isOwn)
					{
						color = ownColor;
						position = hudObject.operable.getRootPosition();
					}
					else if (isTeammate)
					{
						color = teamColors[team];
						position = hudObject.operable.getRootPosition();
					}
					else if (team == -1)
					{
						color = Color.white;
						position = hudObject.operable.getRootPosition();
					}
					else
					{
						position = hudObject.operable.getRootPosition();
						if (Time.time - hudObject.operable.getLastFireTime() >= firingVisibleTime && !GameControllerScript.hasRadar) color = Color.clear;
						else
						{
							color = teamColors[team];
							position = hudObject.operable.GetLastFirePosition();
						}
					}
					position.y = mapTop + hudObject.heightInMinimap;
					if (isOwn) position.y = position.y + 0.1f;
					hudObject.minimapTransform.localRotation = flatRotation;
					scale = new Vector3(objectSize, objectSize, objectSize);
					Vector3 euler = hudObject.minimapTransform.eulerAngles;
					euler.x = 90;
					hudObject.minimapTransform.eulerAngles = euler;
					euler = hudObject.minimapTransform.eulerAngles;
					euler.z = 0;
					hudObject.minimapTransform.eulerAngles = euler;
				}
				else
				{
					// Objectives are white when uncontrolled and otherwise use the controlling
					// team's color, with the enum value minus one as the index. Their yaw follows
					// the view only when the rotating minimap is on and the large map is closed.
					position = hudObject.minimapTransform.position;
					if (hudObject.curTeam == ControllingTeam.None) color = Color.white;
					else color = teamColors[(int)hudObject.curTeam - 1];
					if (GameControllerScript.showMap || !GameSettingsController.rotateMinimap) angles.y = 0;
					else if (thePlayerController.networkPlayerScript.isMine()) angles.y = cameraTransform.eulerAngles.y;
					else angles.y = thePlayerController.theCharacter.myTransform.eulerAngles.y;
					position.y = mapTop + hudObject.heightInMinimap;
					scale = new Vector3(objectSize, objectSize, objectSize);
					hudObject.minimapTransform.eulerAngles = angles;
				}
				// The final scale multiplies in the object's own scaleInMinimap.
				hudObject.minimapTransform.localScale = scale * hudObject.scaleInMinimap;
				hudObject.minimapTransform.position = position;
				hudObject.mapMaterial.color = color;
				// A marker whose color is clear has its renderer disabled rather than being drawn
				// transparent.
				hudObject.mapObject.enabled = color != Color.clear;
			}
		}
		else if (hudObjects.Count > 0)
		{
			// Without a player controller, every marker renderer is turned off and null entries
			// are dropped.
			for (int i = hudObjects.Count - 1; i >= 0; i--)
			{
				hudObject = hudObjects[i];
				if (hudObject == null) hudObjects.RemoveAt(i);
				else if (hudObject.mapObject.enabled) hudObject.mapObject.enabled = false;
			}
		}
		UpdateScreenHudObjects();
		hud.OnLateUpdate();
	}

	/// <summary>
	/// Sets leaderTimer five seconds after now.
	/// </summary>
	public static void resetLeader()
	{
		leaderTimer = Time.time + 5;
	}

	public void resetHitDirections()
	{
		hitDirections = new List<HitDirection>();
	}

	/// <summary>
	/// Requires the list created in Awake; no duplicate check is made.
	/// </summary>
	public static void registerUpdateableGUIs(IUpdateable updateable)
	{
		updateableHUDs.Add(updateable);
	}

	/// <summary>
	/// Removes one matching entry, scanning from the end; a missing list or entry is ignored.
	/// </summary>
	public static void unregisterUpdateableGUIs(IUpdateable updateable)
	{
		if (updateableHUDs == null) return;
		for (int i = updateableHUDs.Count - 1; i >= 0; i--)
		{
			if (updateable == updateableHUDs[i])
			{
				updateableHUDs.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Updateables draw on every GUI event; the comm rows and mission list draw only on repaint
	/// events inside a match, outside rocket camera and while the HUD is shown.
	/// </summary>
	public void OnGUI()
	{
		foreach (IUpdateable updateable in updateableHUDs) updateable.OnDrawGUI();
		if (!NavMenuViewController.IsInMatch()) return;
		if (CameraControllerScript.isRocketCam()) return;
		isRepaintEvent = Event.current.type == EventType.Repaint;
		if (!isRepaintEvent) return;
		if (!showHUD) return;
		DrawCommRows();
		DrawActiveMissions();
	}

	/// <summary>
	/// uiScale and actualScale are kept equal; actualScale sizes the immediate-mode drawing and the
	/// vehicle text.
	/// </summary>
	public void SetScale(float scale)
	{
		uiScale = scale;
		actualScale = scale;
		hud.UpdateUIScale(scale);
	}

	/// <summary>
	/// The order of killMethods matters because PrintConsoleMessage picks entries by fixed index
	/// for each kill method.
	/// </summary>
	private void SetupLocalization()
	{
		roundStrings = new string[] { Language.getText("HUD", "ROUND"), Language.getText("HUD", "ATTACKING"), Language.getText("HUD", "DEFENDING") };
		killMethods = new string[]
		{
			" " + Language.getText("HUD", "Ran over") + " ",
			" [" + Language.getText("HUD", "Air strike") + "] ",
			" [" + Language.getText("HUD", "Artillery strike") + "] ",
			" [" + Language.getText("HUD", "Mine") + "] ",
			" " + Language.getText("HUD", "Sniped") + " ",
			" " + Language.getText("HUD", "Headshotted") + " ",
			" " + Language.getText("HUD", "Knifed") + " ",
			" " + Language.getText("HUD", "Fragged") + " ",
			" " + Language.getText("HUD", "Killed") + " "
		};
		for (int i = 0; i < vehicleWeaponTypeNames.Length; i++) vehicleWeaponTypeNames[i] = Language.getText("HUD", vehicleWeaponTypeNames[i]);
		// The view's kill strings are translated and upper-cased in place.
		for (int i = 0; i < hud.killStrings.Length; i++) hud.killStrings[i] = Language.getText("HUD", hud.killStrings[i]).ToUpper();
	}

	/// <summary>
	/// Teams 0 and 1 show the opponent names when they are set and not "_P"; otherwise the
	/// localized team name, or empty for an out-of-range team.
	/// </summary>
	public string getTeamName(int team)
	{
		if (team == 0 && ClientScript.opponent1 != string.Empty && ClientScript.opponent1 != "_P") return ClientScript.opponent1;
		if (team == 1 && ClientScript.opponent2 != string.Empty && ClientScript.opponent2 != "_P") return ClientScript.opponent2;
		if (team >= 0 && team < teamNames.Length) return teamNames[team];
		return string.Empty;
	}

	/// <summary>
	/// Finds the top scorer, players in free-for-all or teams otherwise, starting from the current
	/// leader's score so ties keep the current leader and requiring more than 1 point. A leader on
	/// 10 is replaced by a player on 12 but not by one on 10.
	/// </summary>
	public void checkLeader()
	{
		// Without a mode controller, or on map 14, the leader timer is set to infinity and nothing
		// is checked.
		if (GameControllerScript.gameModeController == null || ClientScript.mapID == 14)
		{
			leaderTimer = float.PositiveInfinity;
			return;
		}
		Player[] players = ClientScript.players;
		if (players == null || players.Length == 0) return;
		int leader = ClientScript.leader;
		int previousLeader = leader;
		int leaderScore = -1000;
		Player leaderPlayer = null;
		if (ClientScript.teamCount == 0)
		{
			if (leader != -1)
			{
				leaderPlayer = players[leader];
				leaderScore = leaderPlayer.score;
			}
			foreach (Player player in players)
			{
				if (player != null && player.score > 1 && player.score > leaderScore)
				{
					leader = player.id;
					leaderScore = player.score;
					leaderPlayer = player;
				}
			}
		}
		else
		{
			if (leader > -1) leaderScore = ClientScript.teamScore[leader];
			for (int team = 0; team < ClientScript.teamScore.Length; team++)
			{
				if (ClientScript.teamScore[team] > 1 && ClientScript.teamScore[team] > leaderScore)
				{
					leader = team;
					leaderScore = ClientScript.teamScore[team];
				}
			}
		}
		// Leader changes are announced except in game types 3 and 4; a new leader already at the
		// mode's max score is recorded without a message. The leader is stored only while the game
		// has not ended.
		if (leader != -1 && previousLeader != leader && ClientScript.gameType != 3 && ClientScript.gameType != 4)
		{
			if (leaderScore >= GameControllerScript.gameModeController.gameMode.maxScore)
			{
				if (!ClientScript.gameEnded) ClientScript.leader = leader;
				return;
			}
			if (ClientScript.teamCount == 0)
			{
				if (leaderPlayer != null)
				{
					if (leader == ClientScript.playerID) printMessage(Language.getText("Messages", "You are the leader with ^0 kills!").Replace("^0", leaderPlayer.kills.ToString()), Color.green);
					else printMessage(Language.getText("Messages", "^0 is the leader with ^1 kills!").Replace("^0", leaderPlayer.playerName).Replace("^1", leaderPlayer.kills.ToString()), Color.green);
				}
			}
			else if (ClientScript.teamCount >= 2)
			{
				if (leader == ClientScript.teamID) printMessage(Language.getText("Messages", "Your team is leading with ^0 kills!").Replace("^0", ClientScript.teamScore[leader].ToString()), Color.green);
				else printMessage(Language.getText("Messages", "^0 is leading with ^1 kills!").Replace("^0", getTeamName(leader)).Replace("^1", ClientScript.teamScore[leader].ToString()), Color.green);
			}
		}
		if (!ClientScript.gameEnded) ClientScript.leader = leader;
	}

	public void addHitDirectionIndicator(Vector3 location)
	{
		hud.AddHitDirectionIndicator(location);
	}

	/// <summary>
	/// Defaults to white for 3 seconds; the overloads below only fill in fewer defaults before
	/// calling the view.
	/// </summary>
	public void printMessage(string msg)
	{
		hud.PrintMessage(msg, Color.white, 3f, false);
	}

	public void printMessage(string msg, Color color)
	{
		hud.PrintMessage(msg, color, 3f, false);
	}

	public void printMessage(string msg, Color color, float seconds)
	{
		hud.PrintMessage(msg, color, seconds, false);
	}

	public void printMessage(string msg, Color color, float seconds, bool p)
	{
		hud.PrintMessage(msg, color, seconds, p);
	}

	public void showReward(string text, int xp, int honors, Vector3 position, bool displayOnly)
	{
		LogMgr.LogWarning("showReward called!");
		StartCoroutine(m_showReward(text, xp, honors, position, displayOnly));
	}

	/// <summary>
	/// Only ranked games credit anything. Unless displayOnly, positive xp is added to the client
	/// total three seconds later, followed by the anti-hack refresh.
	/// </summary>
	private IEnumerator m_showReward(string text, int xp, int honors, Vector3 position, bool displayOnly)
	{
		if (!ClientScript.isGameRanked) yield break;
		RewardMessage reward = new RewardMessage(text, xp, honors, position);
		if (position != GameControllerScript.nullPosition) reward.position = position;
		if (!displayOnly && xp > 0)
		{
			yield return new WaitForSeconds(3f);
			ClientScript.xp += xp;
			ClientScript.theInstance.updateAntiHack();
		}
	}

	/// <summary>
	/// Both achievement displays stop character movement and record the value to show.
	/// </summary>
	public void displayNewRank(int rankID)
	{
		CharacterControllerScript.stopMovement = true;
		achievementRank = rankID;
	}

	public void displayStreakAchievement(int streak)
	{
		CharacterControllerScript.stopMovement = true;
		achievementStreak = streak;
	}

	public void setPlayerListVisible(bool visible)
	{
	}

	/// <summary>
	/// Marks the player list as shown for 13 seconds; togglePlayerList cancels that window if
	/// called inside it.
	/// </summary>
	public void showPlayerListTimed()
	{
		showPlayerListTimer = Time.time + 13;
	}

	public void togglePlayerList()
	{
		if (Time.time < showPlayerListTimer)
		{
			showPlayerListTimer = 0;
			setPlayerListVisible(false);
		}
		else setPlayerListVisible(!showPlayerList);
	}

	/// <summary>
	/// Starts the looping xp sound while the displayed xp lags the earned xp; once caught up,
	/// turning off loop lets the clip end on its own.
	/// </summary>
	private void LoopXPAudio()
	{
		if (ClientScript.currentxp < ClientScript.xp && !addPointsAudioLoop.isPlaying)
		{
			addPointsAudioLoop.Play();
			addPointsAudioLoop.loop = true;
		}
		else if (ClientScript.currentxp >= ClientScript.xp && addPointsAudioLoop.isPlaying) addPointsAudioLoop.loop = false;
	}

	/// <summary>
	/// Draws the voice command wheel: five numbered rows left of centre, the same backgrounds
	/// mirrored on the right, and two labelled right-hand rows. Rows step down by row height plus
	/// offset, shift left for rows 1 and 2 and right for 3 and 4. On 1920 by 1080 at scale 1, row 0
	/// sits at x 618, y 294, then x 588, 558, 588 and 618.
	/// </summary>
	private void DrawCommRows()
	{
		if (GameSettingsController.hideHUD) return;
		if (commRowOpacity == 0) return;
		// A new style is built on every draw from the skin's label and the current scale.
		GUIStyle style = new GUIStyle(GUIControl.TheSkin.label);
		style.fontSize = (int)(actualScale * commTextSize);
		style.alignment = TextAnchor.MiddleLeft;
		style.padding = new RectOffset((int)(commTextOffset * actualScale), (int)(commTextOffset * actualScale), 0, 0);
		style.normal.textColor = Color.white;
		style.normal.background = null;
		Vector2 rowSize = new Vector2(commRowSize.x * actualScale, commRowSize.y * actualScale);
		Vector2 rowOffset = new Vector2(commRowOffset.x * actualScale, commRowOffset.y * actualScale);
		Vector2 center = new Vector2(0.5f * Screen.width, 0.5f * Screen.height);
		Rect firstRow = new Rect(center.x - commRowInitialOffset.x * Screen.width * actualScale - rowSize.x, center.y - commRowInitialOffset.y * Screen.height - rowSize.y, rowSize.x, rowSize.y);
		string[] leftTexts = new string[] { "THANKS", "GET IN", "NEED A RIDE", "GO GO GO", "COVER ME" };
		Rect keyRect = firstRow;
		Rect textRect = keyRect;
		textRect.xMin = textRect.xMin + textRect.height;
		GUI.color = new Color(1, 1, 1, commRowOpacity);
		for (int row = 0; row < leftTexts.Length; row++)
		{
			if (row > 0)
			{
				float shift = row < 3 ? -rowOffset.x : rowOffset.x;
				keyRect.x = keyRect.x + shift;
				keyRect.y = keyRect.y + (rowOffset.y + rowSize.y);
				textRect.x = textRect.x + shift;
				textRect.y = textRect.y + (rowOffset.y + rowSize.y);
			}
			GUI.DrawTexture(keyRect, commRowBG);
			GUI.Label(keyRect, (row + 1).ToString(), style);
			GUI.Label(textRect, leftTexts[row], style);
		}
		keyRect = firstRow;
		// Scaling by -1 around the centre mirrors the drawing horizontally; applying it a second
		// time restores the matrix, so the two calls must stay paired.
		GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), center);
		for (int row = 0; row < leftTexts.Length; row++)
		{
			if (row > 0)
			{
				keyRect.x = keyRect.x + (row < 3 ? -rowOffset.x : rowOffset.x);
				keyRect.y = keyRect.y + (rowOffset.y + rowSize.y);
			}
			GUI.DrawTexture(keyRect, commRowBG);
		}
		GUIUtility.ScaleAroundPivot(new Vector2(-1, 1), center);
		style.alignment = TextAnchor.MiddleRight;
		// Right-hand labels are drawn after the flip is undone, at the first row's x mirrored by
		// hand: screen width minus x minus width.
		firstRow.x = Screen.width - firstRow.x - firstRow.width;
		keyRect = firstRow;
		textRect = keyRect;
		textRect.xMax = textRect.xMax - textRect.height;
		GUI.Label(keyRect, "6", style);
		GUI.Label(textRect, "FOLLOW ME", style);
		keyRect.x = keyRect.x + rowOffset.x;
		keyRect.y = keyRect.y + (rowOffset.y + rowSize.y);
		textRect.x = textRect.x + rowOffset.x;
		textRect.y = textRect.y + (rowOffset.y + rowSize.y);
		GUI.Label(keyRect, "7", style);
		GUI.Label(textRect, "DEFEND POINT", style);
	}

	/// <summary>
	/// Lays out the tracked missions in two passes over the same filter: the first totals the
	/// height for the background, the second draws titles and objectives. Docked, the box sits at
	/// the right edge 150 scaled pixels down; otherwise it is centred at 64% of screen height.
	/// </summary>
	private void DrawActiveMissions()
	{
		if (!showMissions || missionInfo == null || missionTrackingOpacity == 0) return;
		MissionInfo info = null;
		int width = (int)(200 * GUIControl.screenRatio.y);
		bool docked = GameSettingsController.missionTracking || !showPlayers && missionTrackingTimer > 0;
		int x = docked ? Screen.width - width : Screen.width / 2 - width / 2;
		int y = (int)(docked ? 150 * GUIControl.screenRatio.y : Screen.height * 0.64f);
		int height = 0;
		int iconMargin = (int)(5 * GUIControl.screenRatio.y);
		int spacing = (int)(2 * GUIControl.screenRatio.y);
		Rect lineRect = new Rect(0, spacing, width, 0);
		activeMissionStyle.fontSize = (int)(10 * GUIControl.screenRatio.y);
		activeMissionStyle.alignment = TextAnchor.MiddleLeft;
		lineRect.height = activeMissionStyle.fontSize + 1;
		Rect iconRect = new Rect(iconMargin, lineRect.y + spacing, lineRect.height - spacing, lineRect.height - spacing);
		int shownCount = 0;
		for (int i = 0; i < missionInfo.Length; i++)
		{
			info = missionInfo[i];
			// An empty mission slot is not listed. During a five-second update popup without
			// tracking or the player list, only the updated mission is listed. The same filter
			// must be used in the measuring pass and the drawing pass, or the background will not
			// match the text.
			if (info == null || missionTrackingUpdated != -1 && info.achievementID != missionTrackingUpdated && !GameSettingsController.missionTracking && !showPlayers) continue;
			height = (int)(height + (lineRect.height + spacing) * (info.objectives.Length + 1));
			shownCount++;
		}
		height = (int)(height + (lineRect.height + 5) * (shownCount - 1));
		height += spacing;
		Rect groupRect = new Rect(x, y, width, height);
		GUI.BeginGroup(groupRect);
		GUI.color = new Color(0, 0, 0, 0.2f * missionTrackingOpacity);
		GUI.DrawTexture(new Rect(0, 0, groupRect.width, groupRect.height), GUIControl.TheSkin.box.normal.background);
		for (int i = 0; i < missionInfo.Length; i++)
		{
			info = missionInfo[i];
			if (info == null || missionTrackingUpdated != -1 && info.achievementID != missionTrackingUpdated && !GameSettingsController.missionTracking && !showPlayers) continue;
			lineRect.x = 0;
			Color titleColor = Color.yellow;
			titleColor.a = missionTrackingOpacity;
			GUI.color = titleColor;
			GUI.Label(lineRect, info.name, activeMissionStyle);
			lineRect.x = iconRect.xMax;
			lineRect.y = lineRect.y + (lineRect.height + spacing);
			iconRect.y = iconRect.y + (lineRect.height + spacing);
			for (int j = 0; j < info.objectives.Length; j++)
			{
				Color objectiveColor = info.objectiveColors[j];
				objectiveColor.a = missionTrackingOpacity;
				GUI.color = objectiveColor;
				// The state indexes missionStatusTextures; state 2 also gets a one-pixel strike
				// line across the text.
				GUI.DrawTexture(iconRect, missionStatusTextures[info.states[j]]);
				GUI.Label(lineRect, info.objectives[j], activeMissionStyle);
				if (info.states[j] == 2) GUI.DrawTexture(new Rect(lineRect.x, lineRect.center.y, activeMissionStyle.CalcSize(new GUIContent(info.objectives[j])).x, 1), GUIControl.TheSkin.box.normal.background);
				lineRect.y = lineRect.y + (lineRect.height + spacing);
				iconRect.y = iconRect.y + (lineRect.height + spacing);
			}
			lineRect.y = lineRect.y + (lineRect.height + 5);
			iconRect.y = iconRect.y + (lineRect.height + 5);
		}
		GUI.EndGroup();
	}

	/// <summary>
	/// Temporarily changes the shared skin label and restores its size and alignment afterward, so
	/// other GUI code keeps its settings.
	/// </summary>
	public void ShowFPS()
	{
		GUI.color = GUI.contentColor = Color.white;
		Rect labelRect = new Rect(Screen.width - 500, 35 * actualScale, 490, 50 * actualScale);
		int fontSize = GUI.skin.label.fontSize;
		TextAnchor alignment = GUI.skin.label.alignment;
		GUI.skin.label.fontSize = (int)(12f * actualScale);
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(labelRect, FPSCounter.infoText);
		GUI.skin.label.fontSize = fontSize;
		GUI.skin.label.alignment = alignment;
	}

	public static void addDeathIndicator(Vector3 v, int teamID)
	{
		instance.hud.AddDeathIndicator(v, teamID);
	}

	/// <summary>
	/// Registers a marker for minimap placement. Objects that are neither players nor vehicles also
	/// get sprite ids and a screen marker and, if lettered, a slot in the objective list kept
	/// sorted by letter; the sorted index is passed so the view inserts at the same place. Adding A
	/// beside B and C gives index 0.
	/// </summary>
	public static void AddHUDObject(HUDObject hudObject)
	{
		hudObjects.Add(hudObject);
		hudObject.id = ++nextHOID;
		if (!hudObject.isPlayerObject && hudObject.operable == null)
		{
			GetSpriteIDs(hudObject);
			if (instance.screenObjects == null) instance.screenObjects = new List<HUDObject>();
			instance.screenObjects.Add(hudObject);
			instance.hud.AddScreenHUDObject(hudObject);
			if (!string.IsNullOrEmpty(hudObject.letter))
			{
				if (instance.minimapObjectives == null) instance.minimapObjectives = new List<HUDObject>();
				instance.minimapObjectives.Add(hudObject);
				instance.minimapObjectives.Sort((h1, h2) => string.Compare(h1.letter, h2.letter));
				int index = instance.minimapObjectives.IndexOf(hudObject);
				instance.hud.AddMinimapObjective(hudObject, index);
			}
		}
	}

	/// <summary>
	/// Removes the screen and objective entries by index from both this class and the view so their
	/// lists stay aligned, hides the map renderer, and closes the capture bar if it belonged to
	/// this object.
	/// </summary>
	public static void RemoveHUDObject(HUDObject hudObject)
	{
		if (hudObject == null) return;
		if (hudObject.mapObject != null) hudObject.mapObject.enabled = false;
		if (hudObject == instance.curProgressObject) HideProgress();
		if (!hudObject.isPlayerObject && hudObject.operable == null)
		{
			int index = -1;
			if (instance.screenObjects != null)
			{
				index = instance.screenObjects.IndexOf(hudObject);
				if (index != -1)
				{
					instance.screenObjects.RemoveAt(index);
					instance.hud.RemoveScreenHUDObjectAt(index);
				}
			}
			if (instance.minimapObjectives != null)
			{
				index = instance.minimapObjectives.IndexOf(hudObject);
				if (index != -1)
				{
					instance.minimapObjectives.RemoveAt(index);
					instance.hud.RemoveMinimapObjectiveAt(index);
				}
			}
		}
		hudObjects.Remove(hudObject);
	}

	/// <summary>
	/// Only textures that are present get ids; ids for missing textures are left as they were.
	/// </summary>
	public static void GetSpriteIDs(HUDObject hudObject)
	{
		if (hudObject == null) return;
		if (hudObject.primaryTexture != null) hudObject.primarySpriteID = instance.hud.GetSpriteID(hudObject.primaryTexture);
		if (hudObject.secondaryTexture != null) hudObject.secondarySpriteID = instance.hud.GetSpriteID(hudObject.secondaryTexture);
		if (hudObject.minimapTex != null) hudObject.minimapSpriteID = instance.hud.GetSpriteID(hudObject.minimapTex);
	}

	/// <summary>
	/// A null object hides the bar; otherwise current and target both start at the object's
	/// progress, so the bar opens without an easing jump.
	/// </summary>
	public static void ShowProgress(HUDObject hudObject)
	{
		if (hudObject != null)
		{
			instance.curProgressObject = hudObject;
			instance.showProgress = true;
			instance.nextProgress = instance.curProgress = hudObject.GetProgress();
			instance.hud.ShowProgress(instance.curProgress, (int)hudObject.curTeam, hudObject.primarySpriteID, hudObject.letter);
		}
		else
		{
			instance.hud.HideProgress(false);
			instance.curProgressObject = null;
			instance.showProgress = false;
		}
	}

	/// <summary>
	/// Does nothing when the bar is not showing, and leaves curProgressObject set.
	/// </summary>
	public static void HideProgress()
	{
		if (!instance.showProgress) return;
		instance.hud.HideProgress(false);
		instance.showProgress = false;
	}

	/// <summary>
	/// Null keys are ignored; otherwise the prompt and its key go straight to the view.
	/// </summary>
	public static void ShowInteract(object key, string message)
	{
		if (key == null) return;
		HUDCtrl.theInstance.ShowInteract(key, message);
	}

	/// <summary>
	/// The cached key is cleared when it matches by reference or by Equals; the view is told to
	/// hide in either case.
	/// </summary>
	public static void HideInteract(object key)
	{
		if (instance.curInteractObject != null)
		{
			if (instance.curInteractObject == key || instance.curInteractObject.Equals(key)) instance.curInteractObject = null;
		}
		instance.hud.HideInteract(key, false);
	}

	/// <summary>
	/// Resets per-match registries: HUD ids restart so the first object gets 1, the screen and
	/// objective lists start empty, settings are reapplied and the chat mode label is restored.
	/// </summary>
	public static void OnMatchOpened()
	{
		instance.lastSelectedItem = -1;
		HUDCtrl.OnMatchOpened();
		instance.OnSaveSettings();
		nextHOID = 0;
		instance.screenObjects = new List<HUDObject>();
		instance.minimapObjectives = new List<HUDObject>();
		instance.hud.SetChatMode(instance.curChatMode, instance.chatModes[instance.curChatMode]);
	}

	public static void OnMatchClosed()
	{
		instance.vehicleHUDCanvas.enabled = false;
		ResetActiveMissions();
		HUDCtrl.OnMatchClosed();
	}

	/// <summary>
	/// Resets per-game state: events, bomb timer, console history, kill streak counters, rewards,
	/// damage numbers and health bars. It then sets the round banner and sizes lastScores before
	/// Update compares scores against it.
	/// </summary>
	public static void OnBeginGame()
	{
		LogMgr.LogWarning("OBG called");
		GameControllerScript.showMap = false;
		if (instance.gameEvents.Count > 0)
		{
			for (int i = instance.gameEvents.Count - 1; i >= 0; i--) instance.gameEvents[i] = null;
		}
		instance.gameEvents = new List<GameMessage>(20);
		// Late joiners do not get the match-begun message.
		if (!ClientScript.getLateJoiner()) instance.printMessage("MATCH BEGUN!", Color.white);
		instance.animateGameMode = true;
		instance.gmProgress = 0;
		instance.bombArmed = false;
		instance.bombTime = -1;
		ClearConsoleMessages();
		instance.curKillCount = 0;
		instance.streakTimer = 0;
		RewardGUI.ClearRewards();
		if (GameSettingsController.missionTracking) instance.missionTrackingOpacity = 1;
		else instance.missionTrackingOpacity = 0;
		instance.rewards.Clear();
		instance.damageList.Clear();
		instance.healthBars.Clear();
		if (GameControllerScript.gameModeController != null)
		{
			GameMode gameMode = GameControllerScript.gameModeController.gameMode;
			if (gameMode != null)
			{
				// Spectators and modes without a defending team see plain round text, e.g. ROUND
				// 1/3 for the first of three rounds. Team members in attack-defend modes see a
				// colored attacking or defending label, then the round with only the first letter
				// of the round word, e.g. (R 1/3).
				string roundText = null;
				Color teamColor = Color.white;
				if (ClientScript.teamID != -1) teamColor = instance.teamColors[ClientScript.teamID];
				if (ClientScript.defendingTeam != -1)
				{
					if (ClientScript.teamID == -1) roundText = instance.roundStrings[0] + " " + (GameModeController.round + 1) + "/" + gameMode.rounds;
					else
					{
						if (ClientScript.defendingTeam == ClientScript.teamID) roundText = ColorToHex(teamColor) + instance.roundStrings[2] + "</color>";
						else roundText = roundText + ColorToHex(teamColor) + instance.roundStrings[1] + "</color>";
						roundText = roundText + " (" + instance.roundStrings[0].Substring(0, 1) + " " + (GameModeController.round + 1) + "/" + gameMode.rounds + ")";
					}
				}
				else roundText = instance.roundStrings[0] + " " + (GameModeController.round + 1) + "/" + gameMode.rounds;
				instance.hud.SetGameMode(gameMode.teams, gameMode.rounds, roundText);
				if (gameMode.teams > 1) instance.lastScores = new int[gameMode.teams];
				else instance.lastScores = new int[1];
			}
		}
		// -1 makes the next Update poll objectives at once.
		instance.nextMinimapObjectiveUpdateTime = -1;
		instance.hud.OnBeginGame();
	}

	/// <summary>
	/// bombTime is an absolute Time.time value; Update shows the whole seconds left until it.
	/// </summary>
	public static void OnPlantedBomb(float armedAtTime)
	{
		instance.bombArmed = true;
		instance.bombTime = armedAtTime;
	}

	public static void OnEndGame()
	{
		GameControllerScript.showMap = false;
		instance.bombArmed = false;
		instance.bombTime = -1;
		ClearGameEvents();
		instance.curKillCount = 0;
		instance.streakTimer = 0;
		instance.hud.OnEndGame();
		// Infinity halts objective polling until OnBeginGame resets it.
		instance.nextMinimapObjectiveUpdateTime = float.PositiveInfinity;
	}

	/// <summary>
	/// Forces a boost refresh on the next Update and clears damage numbers and health bars. Classes
	/// -1, 4 and 6 are shown as class 0. The round banner and lastScores are rebuilt the same way
	/// as in OnBeginGame.
	/// </summary>
	public static void OnSpawnedPlayer(int id, int teamID, int playerClass, string pname)
	{
		instance.nextBoostUpdateTime = Time.time;
		ClearDamageDisplay();
		ClearHealthBars();
		if (playerClass == -1 || playerClass == 4 || playerClass == 6) playerClass = 0;
		instance.hud.SetPlayerNameAndClass(pname, playerClass, teamID);
		instance.hud.UpdatePlayerNamesByTeam(teamID);
		GameMode gameMode = null;
		if (GameControllerScript.gameModeController != null) gameMode = GameControllerScript.gameModeController.gameMode;
		if (gameMode != null)
		{
			string roundText = null;
			Color teamColor = Color.white;
			if (ClientScript.teamID != -1) teamColor = instance.teamColors[ClientScript.teamID];
			if (ClientScript.defendingTeam != -1)
			{
				if (ClientScript.teamID == -1) roundText = instance.roundStrings[0] + " " + (GameModeController.round + 1) + "/" + gameMode.rounds;
				else
				{
					if (ClientScript.defendingTeam == ClientScript.teamID) roundText = ColorToHex(teamColor) + instance.roundStrings[2] + "</color>";
					else roundText = roundText + ColorToHex(teamColor) + instance.roundStrings[1] + "</color>";
					roundText = roundText + " (" + instance.roundStrings[0].Substring(0, 1) + " " + (GameModeController.round + 1) + "/" + gameMode.rounds + ")";
				}
			}
			else roundText = instance.roundStrings[0] + " " + (GameModeController.round + 1) + "/" + gameMode.rounds;
			instance.hud.SetGameMode(gameMode.teams, gameMode.rounds, roundText);
			if (gameMode.teams > 1) instance.lastScores = new int[gameMode.teams];
			else instance.lastScores = new int[1];
		}
	}

	public static float GetActualScale()
	{
		return instance.actualScale;
	}

	/// <summary>
	/// Builds a kill-feed entry in two rich-text forms, msg with darkened colors and msg2 with
	/// white-based colors, plus segment texts for the view's kill feed, and pushes it into the
	/// four-slot history. If the victim's streak was 4 or more, a second entry announces the ended
	/// streak.
	/// </summary>
	public static void PrintConsoleMessage(Player attacker, Player receiver, int method)
	{
		ConsoleMessage message = new ConsoleMessage();
		int maxNameLength = 20;
		// Angle brackets are stripped so names do not form rich-text tags, and names over 20
		// characters are cut to 20 plus an ellipsis.
		string receiverName = receiver.playerName.Replace("<", string.Empty).Replace(">", string.Empty);
		string attackerName = attacker.playerName.Replace("<", string.Empty).Replace(">", string.Empty);
		if (receiverName.Length > maxNameLength) receiverName = receiverName.Substring(0, maxNameLength) + "...";
		if (attackerName.Length > maxNameLength) attackerName = attackerName.Substring(0, maxNameLength) + "...";
		string text = attackerName;
		Color color;
		string hexColor = null;
		Color streakTextColor = new Color(0.75f, 0.75f, 0.75f, 1);
		string[] feedTexts = new string[] { string.Empty, string.Empty, string.Empty };
		Color[] feedColors = new Color[] { Color.white, Color.white, Color.white };
		int[] feedTeams = new int[] { attacker.teamID, -1, receiver.teamID };
		// The viewer appears as the localized "You" in yellow; free-for-all or teamless players
		// use team color 1. Player colors are dimmed to 80% with 75% alpha.
		if (attacker.id == ClientScript.playerID)
		{
			text = Language.getText("Friends", "You").ToUpper();
			color = Color.yellow;
			feedColors[0] = color;
		}
		else if (ClientScript.teamCount == 0 || attacker.teamID == -1) color = instance.teamColors[1];
		else color = instance.teamColors[attacker.teamID];
		feedTexts[0] = text;
		color *= 0.8f;
		color.a = 0.75f;
		hexColor = ColorToHex(color);
		if (attacker.id == receiver.id)
		{
			string suicideText = Language.getText("Messages", "suicide.");
			message.msg = "<b><i>" + hexColor + text + "</color> <color=#999999c0>" + suicideText + "</color></i></b>";
			message.msg2 = "<color=#ffffffff><b><i>" + text + " " + suicideText + "</i></b></color>";
			feedTexts[1] = suicideText;
			feedColors[1] = Color.white;
		}
		else
		{
			// The weapon name is a vehicle's item title, or its object name without "(Clone)",
			// when the attacker is driving; otherwise it is the title of the equipped item at the
			// current weapon index.
			string weaponName = emptyString;
			InventoryItem item = null;
			if (attacker.networkPlayerController != null)
			{
				if (attacker.networkPlayerController.thePlayerController.operable != null)
				{
					if (attacker.networkPlayerController.thePlayerController.operable.spawnable != null && attacker.networkPlayerController.thePlayerController.operable.spawnable.itemID != -1)
					{
						item = InventoryController.theInstance.masterItemList[attacker.networkPlayerController.thePlayerController.operable.spawnable.itemID].getInventoryItem();
						weaponName = item.title;
					}
					else weaponName = attacker.networkPlayerController.thePlayerController.operable.gameObject.name.Replace("(Clone)", emptyString);
				}
				else
				{
					int weaponIndex = attacker.networkPlayerController.thePlayerController.weaponIndex;
					if (attacker.equipedItems[weaponIndex] != null)
					{
						item = InventoryController.itemList[attacker.equipedItems[weaponIndex].id];
						if (item != null) weaponName = item.title;
					}
				}
			}
			message.msg = "<b><i>" + hexColor + text + "</color></i>";
			message.msg2 = "<color=#ffffffff><b><i>" + text + "</i>";
			// Methods of 100 and above name an item directly at index method minus 100, colored by
			// rarity. Lower methods show the weapon in brackets when one is known, or a fixed kill
			// phrase; methods 2, 3, 4 and 9 use their phrase in every case.
			if (method >= 100)
			{
				item = InventoryController.theInstance.masterItemList[method - 100].getInventoryItem();
				text = item.title;
				color = GUIControl.itemQualityColors[item.rarity];
			}
			else
			{
				string weaponLabel = " [" + weaponName + "] ";
				switch (method)
				{
					case 1:
						text = weaponName != emptyString ? weaponLabel : instance.killMethods[0];
						break;
					case 2:
						text = instance.killMethods[1];
						break;
					case 3:
						text = instance.killMethods[2];
						break;
					case 4:
						text = instance.killMethods[3];
						break;
					case 6:
						text = weaponName != emptyString ? weaponLabel : instance.killMethods[4];
						break;
					case 7:
						text = weaponName != emptyString ? weaponLabel : instance.killMethods[5];
						break;
					case 8:
						text = weaponName != emptyString ? weaponLabel : instance.killMethods[6];
						break;
					case 9:
						text = instance.killMethods[7];
						break;
					default:
						text = weaponName != emptyString ? weaponLabel : instance.killMethods[8];
						break;
				}
				// Method text is grey with no weapon and rarity-colored otherwise; msg darkens it
				// to 20% while msg2 brightens it by 1.2.
				if (weaponName == emptyString) color = new Color(0.6f, 0.6f, 0.6f, 1);
				else if (item != null) color = GUIControl.itemQualityColors[item.rarity];
				else color = GUIControl.itemQualityColors[0];
			}
			feedTexts[1] = text;
			feedColors[1] = color;
			hexColor = ColorToHex(color * 1.2f);
			message.msg = message.msg + ColorToHex(new Color(color.r * 0.2f, color.g * 0.2f, color.b * 0.2f, 0.75f)) + text + "</color>";
			message.msg2 = message.msg2 + hexColor + text + "</color>";
			if (receiver.id == ClientScript.playerID)
			{
				text = Language.getText("Friends", "You").ToUpper();
				color = Color.yellow;
				feedColors[2] = color;
			}
			else
			{
				text = receiverName;
				if (ClientScript.teamCount == 0 || receiver.teamID == -1) color = instance.teamColors[1];
				else color = instance.teamColors[receiver.teamID];
			}
			feedTexts[2] = text;
			color *= 0.8f;
			color.a = 0.75f;
			hexColor = ColorToHex(color);
			message.msg = message.msg + "<i>" + hexColor + text + "</color></i></b>";
			message.msg2 = message.msg2 + "<i>" + text + "</i></b></color>";
		}
		// Shifting keeps index 3 newest; the oldest message at index 0 is dropped.
		consoleMessages[0] = consoleMessages[1];
		consoleMessages[1] = consoleMessages[2];
		consoleMessages[2] = consoleMessages[3];
		consoleMessages[3] = message;
		instance.hud.AddKillFeed(feedTexts, feedColors, feedTeams);
		// Streak names: 4 to 6 is a killing spree, 7 and up a rampage.
		if (receiver.streak >= 4)
		{
			message = new ConsoleMessage();
			string streakText = emptyString;
			string streakName = receiver.streak < 7 ? "killing spree" : "rampage";
			string shadowPrefix = "<color=#505050c0><b>";
			string textPrefix = "<color=#ddddddff><b>";
			string suffix = "</b></color>";
			if (ClientScript.teamCount == 0 || receiver.teamID == -1) color = instance.teamColors[1];
			else color = instance.teamColors[receiver.teamID];
			color *= 0.8f;
			color.a = 0.75f;
			hexColor = ColorToHex(color);
			// namePattern wraps a name in a color placeholder ^^. The first Replace swaps ^0 for
			// the pattern, which itself contains ^0, and the second Replace fills that with the
			// name. The placeholders are filled last: ^^ with the victim's color, ^& with the
			// attacker's.
			string namePattern = "^^<i>^0</i></color>";
			if (receiver.id == attacker.id)
			{
				feedTexts = new string[] { string.Empty, string.Empty };
				feedColors = new Color[] { Color.white, streakTextColor };
				feedTeams = new int[] { attacker.teamID, -1 };
				feedTexts[0] = receiverName;
				feedTexts[1] = Language.getText("Messages", "^0's " + streakName + " was ended.").Replace("^0", emptyString);
				streakText = Language.getText("Messages", "^0's " + streakName + " was ended.").Replace("^0", namePattern).Replace("^0", receiverName);
				message.msg = shadowPrefix + streakText.Replace("^^", hexColor) + suffix;
				hexColor = ColorToHex(Color.white);
				message.msg2 = textPrefix + streakText.Replace("^^", hexColor) + suffix;
				LogMgr.Log("text0: " + streakText);
			}
			else
			{
				feedTexts = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
				feedColors = new Color[] { Color.white, streakTextColor, Color.white, streakTextColor };
				feedTeams = new int[] { attacker.teamID, -1, receiver.teamID, -1 };
				Color attackerColor;
				if (ClientScript.teamCount == 0 || attacker.teamID == -1) attackerColor = instance.teamColors[1];
				else attackerColor = instance.teamColors[attacker.teamID];
				attackerColor *= 0.8f;
				attackerColor.a = 0.75f;
				string attackerHex = ColorToHex(attackerColor);
				feedTexts[0] = attackerName;
				// The text between the two names is cut from the localized template by removing
				// both placeholders.
				feedTexts[1] = Language.getText("Messages", "^1 ended ^0's ").Replace(" ^0's ", emptyString).Replace("^1 ", emptyString);
				feedTexts[2] = receiverName;
				feedTexts[3] = "'s " + streakName + ".";
				streakText = Language.getText("Messages", "^1 ended ^0's " + streakName + ".").Replace("^0", namePattern).Replace("^0", receiverName);
				// For the attacker the pattern is rewritten to use ^1 and ^&, so its color
				// placeholder stays distinct from the victim's.
				namePattern = namePattern.Replace("^0", "^1");
				namePattern = namePattern.Replace("^^", "^&");
				streakText = streakText.Replace("^1", namePattern).Replace("^1", attackerName);
				message.msg = shadowPrefix + streakText.Replace("^^", hexColor).Replace("^&", attackerHex) + suffix;
				hexColor = ColorToHex(Color.white);
				message.msg2 = textPrefix + streakText.Replace("^^", hexColor).Replace("^&", hexColor) + suffix;
			}
			consoleMessages[0] = consoleMessages[1];
			consoleMessages[1] = consoleMessages[2];
			consoleMessages[2] = consoleMessages[3];
			consoleMessages[3] = message;
			instance.hud.AddKillFeed(feedTexts, feedColors, feedTeams);
		}
	}

	/// <summary>
	/// Clears all four history slots and the cached console strings.
	/// </summary>
	public static void ClearConsoleMessages()
	{
		for (int i = 0; i < 4; i++) consoleMessages[i] = null;
		instance.consoleMsg = null;
		instance.consoleMsgBG = null;
	}

	public static void ClearGameEvents()
	{
		instance.gameEvents.Clear();
	}

	/// <summary>
	/// Converts through Color32 and returns an opening rich-text color tag with two hex digits each
	/// for red, green, blue and alpha; opaque red gives &lt;color=#ff0000ff&gt;. Callers supply the
	/// closing tag.
	/// </summary>
	public static string ColorToHex(Color c)
	{
		Color32 color32 = c;
		return "<color=#" + color32.r.ToString("x2") + color32.g.ToString("x2") + color32.b.ToString("x2") + color32.a.ToString("x2") + ">";
	}

	/// <summary>
	/// Ignored before a HUDController has awoken; otherwise passed straight to the view.
	/// </summary>
	public static void AddKill(int targetType, int method, int curStreak, int rewardItem, int rewardItemCount)
	{
		if (instance == null) return;
		instance.m_AddKill(targetType, method, curStreak, rewardItem, rewardItemCount);
	}

	private void m_AddKill(int targetType, int method, int curStreak, int rewardItem, int rewardItemCount)
	{
		HUDCtrl.AddKill(targetType, method, curStreak, rewardItem, rewardItemCount);
	}

	/// <summary>
	/// Runs once nextBoostUpdateTime has passed and reschedules ten seconds out; spawning and
	/// spectating reset that time to force a refresh. The local player's boosts come from equipped
	/// inventory, a spectated player's from their equipped boost items. Local expirations come from
	/// item data, or -1 if missing; others get int.MaxValue.
	/// </summary>
	private void CheckUpdateActiveBoosts()
	{
		if (Time.time <= nextBoostUpdateTime) return;
		nextBoostUpdateTime = Time.time + 10;
		if (thePlayerController == null || thePlayerController.networkPlayerScript == null)
		{
			activeBoosts = null;
			hud.UpdateBoosts(null, null);
			return;
		}
		bool isLocalPlayer = thePlayerController.networkPlayerScript.isMine();
		if (isLocalPlayer) activeBoosts = InventoryViewController.instance.GetEquippedItems(EquipmentType.Boost);
		else
		{
			Player player = ClientScript.players[thePlayerController.networkPlayerScript.playerID];
			// A missing player leaves the previous boosts shown until the next check.
			if (player == null) return;
			List<ItemReference> boosts = new List<ItemReference>();
			foreach (InventoryItem item in player.equipedItems)
			{
				if (item != null && item.itemType == ItemType.Boost)
				{
					ItemReference reference = InventoryViewController.instance.GetItemReference(item.id, InventoryState.Equipped);
					if (reference != null) boosts.Add(reference);
				}
			}
			if (boosts.Count > 0) activeBoosts = boosts.ToArray();
			else activeBoosts = null;
		}
		if (activeBoosts != null)
		{
			boostExpirations = new int[activeBoosts.Length];
			for (int i = 0; i < activeBoosts.Length; i++)
			{
				if (activeBoosts[i] != null && isLocalPlayer)
				{
					ItemData data = InventoryController.getEquippedItemData(activeBoosts[i].itemID);
					if (data != null) boostExpirations[i] = data.expiration;
					else boostExpirations[i] = -1;
				}
				else boostExpirations[i] = int.MaxValue;
			}
		}
		hud.UpdateBoosts(activeBoosts, boostExpirations);
	}

	/// <summary>
	/// Two-line reward: "Received" plus the name, with an exclamation mark added if missing, and
	/// the kill streak; the reward item's image is shown when the id resolves.
	/// </summary>
	public void DisplayReward(string name, int streak, int honors, int xp, int rewardItemID)
	{
		HUDReward reward = new HUDReward(2);
		reward.text[0] = (Language.getText("Achievements", "Received") + " " + name).ToUpper();
		if (!reward.text[0].Contains("!")) reward.text[0] = reward.text[0] + "!";
		reward.text[1] = Language.getText("Achievements", "Kill Streak").ToUpper() + ": " + streak;
		reward.timer = rewardDisplayTime;
		if (rewardItemID > -1)
		{
			InventoryItem item = InventoryController.itemList[rewardItemID];
			if (item != null) reward.image = item.image;
		}
		RewardGUI.AddReward(reward);
	}

	public static void DisplayEarnedAchievement(Achievement achievement, PlayerAchievement playerAchievement)
	{
		instance.StartCoroutine(instance._DisplayEarnedAchievement(achievement, playerAchievement));
	}

	/// <summary>
	/// Completed achievements get a third line for their reward. Badges use their atlas icon:
	/// packed sprites get UV coordinates as fractions of the texture, and non-square icons get an
	/// aspect, e.g. an inner size of 64 by 32 gives (2, 1). The reward item's name is loaded before
	/// ^0 is filled, so this coroutine can span frames before the reward is added.
	/// </summary>
	private IEnumerator _DisplayEarnedAchievement(Achievement achievement, PlayerAchievement playerAchievement)
	{
		LogMgr.LogWarning(LogCategory.PlayerController, "DEA fromm " + achievement.achievementName);
		HUDReward reward = null;
		if (playerAchievement != null && playerAchievement.IsCompleted)
		{
			reward = new HUDReward(3);
		}
		else
		{
			reward = new HUDReward(2);
		}
		if (achievement.type == AchievementType.Achievement)
		{
			reward.text[0] = "Earned new Achievement!";
			reward.image = genericAchievementTextures[0];
		}
		else if (achievement.type == AchievementType.Mission)
		{
			reward.text[0] = "Completed Mission!";
			reward.image = genericAchievementTextures[1];
		}
		else
		{
			reward.noBackground = true;
			reward.text[0] = "Earned new Badge!";
			Sprite icon = AchievementViewController.GetIcon(achievement.thumbnailID);
			reward.image = icon.texture;
			if (icon.packed)
			{
				reward.packed = true;
				reward.coords = new Rect(icon.textureRect.x / reward.image.width, icon.textureRect.y / reward.image.height, icon.textureRect.width / reward.image.width, icon.textureRect.height / reward.image.height);
			}
			// The inner icon size excludes the sprite's borders.
			Rect iconRect = new Rect(0f, 0f, icon.textureRect.width - icon.border.x - icon.border.z, icon.textureRect.height - icon.border.y - icon.border.w);
			if (iconRect.width != iconRect.height)
			{
				if (iconRect.width > iconRect.height)
				{
					reward.aspect = new Vector2(iconRect.width / iconRect.height, 1f);
				}
				else
				{
					reward.aspect = new Vector2(1f, iconRect.height / iconRect.width);
				}
				reward.useAspect = true;
			}
		}
		reward.text[1] = achievement.achievementName;
		reward.textColors[1] = Color.yellow;
		if (playerAchievement != null && playerAchievement.IsCompleted)
		{
			reward.text[2] = achievement.FormatReward();
			if (achievement.rewardItemID > -1)
			{
				ItemReference itemReference = new ItemReference();
				yield return StartCoroutine(InventoryViewController.instance.LoadItemInfo(achievement.rewardItemID, itemReference));
				if (itemReference != null) reward.text[2] = reward.text[2].Replace("^0", itemReference.itemName);
			}
		}
		RewardGUI.AddReward(reward);
	}

	/// <summary>
	/// Re-targets the HUD at the new controller: clears damage numbers, health bars and indicators,
	/// takes class and team from that player when known, and restores the reticle from the last
	/// cached flags only when the controller is the local one.
	/// </summary>
	public static void OnSpectatedPlayerChanged()
	{
		instance.nextBoostUpdateTime = Time.time;
		ClearDamageDisplay();
		ClearHealthBars();
		int playerClass = ClientScript.infantryClass;
		int teamID = ClientScript.teamID;
		instance.thePlayerController = GameControllerScript.thePlayerController;
		if (instance.thePlayerController != null) instance.thePlayer = ClientScript.players[instance.thePlayerController.networkPlayerScript.playerID];
		else instance.thePlayer = null;
		if (instance.thePlayer != null)
		{
			playerClass = instance.thePlayer.infantryClass;
			teamID = instance.thePlayer.teamID;
		}
		if (playerClass == -1 || playerClass == 4 || playerClass == 6) playerClass = 0;
		string playerName = ClientScript.playerName;
		if (instance.thePlayerController != null) playerName = instance.thePlayerController.playerName;
		instance.hud.SetPlayerNameAndClass(playerName, playerClass, teamID);
		instance.hud.ClearHitAndDeathIndicators();
		instance.hud.UpdatePlayerNamesByTeam(teamID);
		if (instance.thePlayerController != null && instance.thePlayerController.networkPlayerScript.isMine()) instance.hud.SetWeaponReticle(instance.thePlayerController.operable != null, instance.wasZooming, instance.wasHitMarker, instance.wasOverTeammate, !instance.wasSprinting);
		else instance.hud.SetWeaponReticle(false, false, false, false, false);
	}

	public static void SetVehicleFrameScale(float scale)
	{
		instance.vehicleHudFrame.localScale = new Vector3(scale, scale, 1);
	}

	public static void UpdateActiveMissions(PlayerAchievement pa, bool storeActiveMissions)
	{
		instance.updateActiveMissions(pa, storeActiveMissions);
	}

	/// <summary>
	/// Rebuilds missionInfo from activeMissions. The array is sized once from the controller's
	/// mission count, and storeActiveMissions copies the controller's missions into it. Each
	/// objective gets a state: 1 completed in green, 2 failed in red, 0 in progress in grey.
	/// </summary>
	private void updateActiveMissions(PlayerAchievement playerAchievement, bool storeActiveMissions)
	{
		if (activeMissions == null) activeMissions = new PlayerAchievement[AchievementController.activeMissions.Count];
		if (storeActiveMissions)
		{
			for (int i = 0; i < activeMissions.Length; i++) activeMissions[i] = AchievementController.activeMissions[i];
		}
		missionInfo = new MissionInfo[activeMissions.Length];
		Color[] stateColors = new Color[] { Color.green, new Color(0.9f, 0.9f, 0.9f, 1), Color.red };
		for (int i = 0; i < missionInfo.Length; i++)
		{
			PlayerAchievement mission = activeMissions[i];
			if (mission == null)
			{
				missionInfo[i] = null;
				continue;
			}
			MissionInfo info = new MissionInfo();
			Achievement achievement = mission.achievement;
			info.achievementID = achievement.id;
			info.name = achievement.achievementName;
			if (mission.IsCompleted) info.name = info.name + " (Completed)";
			else if (mission.IsFailed) info.name = info.name + " (Failed)";
			else if (achievement.lifetime == AchievementLifetime.Timed) info.name = info.name + " (" + StoreManager.formatExpiration(mission.GetTimeRemaining()) + ")";
			info.objectives = new string[achievement.objectives.Count];
			info.objectiveColors = new Color[achievement.objectives.Count];
			info.states = new int[achievement.objectives.Count];
			for (int j = 0; j < achievement.objectives.Count; j++)
			{
				AchievementObjective objective = achievement.objectives[j];
				if (j < mission.objectiveProgress.Length)
				{
					// An objective counts as done when the mission is done, or when it has reached
					// its rank value and cannot fail; objectives that can fail stay in progress
					// until the mission completes.
					if (mission.IsCompleted || objective.IsCompleted(mission.objectiveProgress[j], achievement.ranks[mission.Rank].objectiveValues[j]) && !objective.CanFail())
					{
						info.objectives[j] = objective.GetName();
						info.objectiveColors[j] = stateColors[0];
						info.states[j] = 1;
					}
					else if (objective.IsFailed(mission.objectiveProgress[j], achievement.ranks[mission.Rank].objectiveValues[j]))
					{
						info.objectives[j] = objective.GetName();
						info.objectiveColors[j] = stateColors[2];
						info.states[j] = 2;
					}
					else
					{
						info.objectives[j] = objective.GetName();
						info.objectiveColors[j] = stateColors[1];
						info.states[j] = 0;
					}
					// ^c becomes the progress, or the remainder for objectives that can fail; ^t
					// and &t become the target. With target 10 and progress 3, ^c is 3, or 7 for
					// an objective that can fail.
					if (objective.CanFail()) info.objectives[j] = info.objectives[j].Replace("^c", (achievement.ranks[mission.Rank].objectiveValues[j] - mission.objectiveProgress[j]).ToString()).Replace("^t", achievement.ranks[mission.Rank].objectiveValues[j].ToString()).Replace("&t", achievement.ranks[mission.Rank].objectiveValues[j].ToString());
					else info.objectives[j] = info.objectives[j].Replace("^c", mission.objectiveProgress[j].ToString()).Replace("^t", achievement.ranks[mission.Rank].objectiveValues[j].ToString()).Replace("&t", achievement.ranks[mission.Rank].objectiveValues[j].ToString());
				}
				else
				{
					// Objectives past the end of the progress array show 0 progress.
					info.objectives[j] = objective.GetName();
					info.objectiveColors[j] = stateColors[1];
					info.objectives[j] = info.objectives[j].Replace("^c", "0").Replace("^t", achievement.ranks[mission.Rank].objectiveValues[j].ToString()).Replace("&t", achievement.ranks[mission.Rank].objectiveValues[j].ToString());
					info.states[j] = 0;
				}
			}
			missionInfo[i] = info;
			// A single mission update starts a five-second popup for that achievement id; a full
			// store clears it.
			if (playerAchievement != null && !storeActiveMissions)
			{
				missionTrackingUpdated = playerAchievement.achievement.id;
				missionTrackingTimer = 5f;
				LogMgr.LogWarning("update!");
			}
			else missionTrackingUpdated = -1;
		}
	}

	/// <summary>
	/// Clearing both makes Update and DrawActiveMissions skip missions until the next update
	/// rebuilds them.
	/// </summary>
	public static void ResetActiveMissions()
	{
		instance.activeMissions = null;
		instance.missionInfo = null;
	}

	public static void SetMinimapRTSize(int size)
	{
		// The render texture is never smaller than 512. The old one's memory is released, and
		// after it is replaced, all users are repointed and a collection is forced.
		if (size < 512) size = 512;
		if (instance.mapDisplay is RenderTexture) (instance.mapDisplay as RenderTexture).Release();
		instance.mapDisplay = new RenderTexture(size, size, 16);
		(instance.mapDisplay as RenderTexture).Create();
		MiniMapController.theCamera.targetTexture = instance.mapDisplay as RenderTexture;
		instance.hud.minimapImage.texture = instance.mapDisplay;
		instance.hud.largeMapObject.texture = instance.mapDisplay;
		GC.Collect();
	}

	public static void AddDamageDisplay(Transform tr, Vector3 pos, int damage)
	{
		instance.addDamageDisplay(tr, pos, damage, Color.white);
	}

	public static void AddDamageDisplay(Transform tr, Vector3 pos, int damage, Color color)
	{
		instance.addDamageDisplay(tr, pos, damage, color);
	}

	private void addDamageDisplay(Transform tr, Vector3 pos, int damage, Color color)
	{
		hud.AddDamageDisplay(tr, pos, damage, color);
	}

	public static void ClearDamageDisplay()
	{
		instance.hud.ClearDamageDisplay();
	}

	public static void AddHealthBar(Transform tr, IActor actor, Bounds bounds, bool occupied)
	{
		instance.hud.AddHealthBar(new HealthBarDisplay(tr, actor, bounds, occupied));
	}

	/// <summary>
	/// Clears both the local list and the view's bars.
	/// </summary>
	public static void ClearHealthBars()
	{
		instance.healthBars.Clear();
		instance.hud.ClearHealthBars();
	}

	/// <summary>
	/// Rebuilds the consumable bar from equipped items when forced, or while the HUD is shown once
	/// nextItemBarUpdateTime has passed. Empty slots and items without data get cooldown -1 and
	/// reload 0. The three bar arrays stay parallel, one entry per slot.
	/// </summary>
	private void CheckItemBarRefresh(bool force)
	{
		if (!(force || showHUD && Time.time > nextItemBarUpdateTime)) return;
		barItems = InventoryViewController.instance.GetEquippedItems(EquipmentType.Consumable);
		barInventoryItems = new InventoryItem[barItems.Length];
		barItemData = new ItemData[barItems.Length];
		float[] cooldowns = new float[barItems.Length];
		float[] reloadTimes = new float[barItems.Length];
		for (int i = 0; i < barItems.Length; i++)
		{
			if (barItems[i] != null && barItems[i].itemID != -1)
			{
				barInventoryItems[i] = InventoryController.itemList[barItems[i].itemID];
				barItemData[i] = InventoryController.getEquippedItemData(barItems[i].itemID);
				if (barItemData[i] != null)
				{
					cooldowns[i] = barItemData[i].coolDownTimer;
					reloadTimes[i] = barInventoryItems[i].stats_reload;
				}
				else
				{
					cooldowns[i] = -1;
					reloadTimes[i] = 0;
				}
			}
			else
			{
				barInventoryItems[i] = null;
				barItemData[i] = null;
				cooldowns[i] = -1;
				reloadTimes[i] = 0;
			}
		}
		// The last flag asks for a full refresh when forced or on the frame the HUD reappears.
		hud.UpdateItemBar(barItems, cooldowns, reloadTimes, force || showHUD && !didShowHUD);
	}

	/// <summary>
	/// Reads fresh cooldowns from the cached item data, 0 for empty slots; it relies on
	/// CheckItemBarRefresh having filled the arrays.
	/// </summary>
	private void UpdateItemTimers()
	{
		float[] cooldowns = new float[barItemData.Length];
		for (int i = 0; i < barItems.Length; i++)
		{
			if (barItemData[i] == null) cooldowns[i] = 0;
			else cooldowns[i] = barItemData[i].coolDownTimer;
		}
		hud.UpdateItemTimers(cooldowns);
	}

	/// <summary>
	/// Resets the view, then forces the item bar to rebuild.
	/// </summary>
	public static void ResetHUD()
	{
		instance.hud.ResetHUD();
		instance.CheckItemBarRefresh(true);
	}

	/// <summary>
	/// Applies saved settings: key labels, chat and stats visibility, and HUD scale.
	/// </summary>
	public void OnSaveSettings()
	{
		hud.SetItemBindings(keyStrings);
		hud.SetChatEnabled(!GameSettingsController.hideChat);
		hud.SetStatsEnabled(GameSettingsController.displayFPS && !GameSettingsController.hideHUD);
		SetScale(GameSettingsController.hudScale);
	}

	public void OnEquippedItemsLoaded()
	{
		CheckItemBarRefresh(true);
	}

	/// <summary>
	/// Classes -1, 4 and 6 are shown as class 0, as in OnSpawnedPlayer.
	/// </summary>
	public void OnPlayerJoined(int id, int role, int team, int pClass, string name, string clan, int level)
	{
		if (pClass == -1 || pClass == 4 || pClass == 6) pClass = 0;
		hud.OnPlayerJoined(id, role, team, pClass, name, clan, level);
	}

	public void OnPlayerLeft(int id)
	{
		hud.OnPlayerLeft(id);
	}

	public void UpdatePlayerScreenPosition(int id, Vector3 worldPosition)
	{
		hud.UpdatePlayerScreenPosition(id, worldPosition);
	}

	public void SetPlayerInvincibleState(int id, bool invincible)
	{
		hud.SetPlayerInvincibleState(id, invincible);
	}

	public void UpdatePlayerVisibility(int id, int visibleLevel)
	{
		hud.UpdatePlayerVisibility(id, visibleLevel);
	}

	public void SetPlayerHealth(string hp, string ap)
	{
		hud.SetPlayerHealth(hp, ap);
	}

	public void SetPlayerAmmo(string current, string remain)
	{
		hud.SetPlayerAmmo(current, remain);
	}

	/// <summary>
	/// Only consumable slots are forwarded: the count goes to bar index slot minus 19 and the
	/// cooldown timers are refreshed.
	/// </summary>
	public void UpdateConsumableCount(int slot, int count)
	{
		if (InventoryController.getSlotType(slot) == ItemType.Consumable)
		{
			hud.UpdateConsumableCount(slot - 19, count);
			UpdateItemTimers();
		}
		else LogMgr.LogWarning("UpdateConsumable with non-consumable");
	}

	/// <summary>
	/// Pushes each lettered objective's active state to the view, stores it in wasActive and
	/// schedules the next poll one second later; with no list, polling stops.
	/// </summary>
	private void UpdateMinimapObjectives()
	{
		if (minimapObjectives == null)
		{
			nextMinimapObjectiveUpdateTime = float.PositiveInfinity;
			return;
		}
		int count = minimapObjectives.Count;
		for (int i = 0; i < count; i++)
		{
			HUDObject objective = minimapObjectives[i];
			bool active = objective.alwaysDraw || objective.isActive && objective.gameObject.activeInHierarchy;
			objective.wasActive = active;
			hud.UpdateMinimapObjective(objective, active);
		}
		nextMinimapObjectiveUpdateTime = Time.time + 1;
	}

	/// <summary>
	/// Projects screen markers in three distance bands measured from the camera's near-plane
	/// centre: inside minDistance the secondary transform, between min and max the primary with
	/// fading opacity, beyond max hidden. Null entries are removed from both lists at the same
	/// index, and the loop revisits that index.
	/// </summary>
	private void UpdateScreenHudObjects()
	{
		if (screenObjects == null || theCamera == null) return;
		int count = screenObjects.Count;
		Vector3 cameraCenter = theCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, theCamera.nearClipPlane));
		int distanceState = 0;
		Vector3 targetPosition;
		Vector3 localPosition;
		Vector3 edgePosition;
		float minDistanceSqr;
		float maxDistanceSqr;
		float distanceSqr;
		float opacity;
		float fadeStart;
		float blendStart;
		float blend;
		bool isVisible;
		float shownOpacity = 0;
		float progress = 0;
		int team = 0;
		string distanceText = null;
		Vector3 viewportPosition = default(Vector3);
		for (int i = 0; i < count; i++)
		{
			HUDObject screenObject = screenObjects[i];
			if (screenObject == null)
			{
				screenObjects.RemoveAt(i);
				hud.RemoveScreenHUDObjectAt(i);
				i--;
				count--;
				continue;
			}
			isVisible = screenObject.isActive && screenObject.gameObject.activeInHierarchy;
			if (isVisible)
			{
				opacity = 1;
				minDistanceSqr = screenObject.minDistance * screenObject.minDistance;
				maxDistanceSqr = screenObject.maxDistance * screenObject.maxDistance;
				targetPosition = screenObject.theTransform.position;
				distanceSqr = (targetPosition - cameraCenter).sqrMagnitude;
				// The distance label is rebuilt when the truncated squared distance changes.
				if (distanceSqr != screenObject.lastDistance)
				{
					screenObject.lastDistance = (int)distanceSqr;
					distanceText = Mathf.RoundToInt(Mathf.Sqrt(distanceSqr)).ToString() + "m";
				}
				if (distanceSqr > maxDistanceSqr)
				{
					opacity = 0;
					distanceState = 2;
					isVisible = false;
				}
				else if (distanceSqr >= minDistanceSqr)
				{
					distanceState = 1;
					if (screenObject.primaryTexture != null && screenObject.primaryTransform != null)
					{
						targetPosition = screenObject.primaryTransform.position;
						// Mid range fades linearly from 1 to 0.5, then over the last 2% of the
						// squared range down to 0. With min 10 and max 100, 50 m gives 0.879 and
						// 99.5 m about 0.25.
						fadeStart = maxDistanceSqr * 0.98f;
						if (distanceSqr >= fadeStart)
						{
							opacity = 1 - (distanceSqr - fadeStart) / (maxDistanceSqr - fadeStart);
							opacity *= 0.5f;
						}
						else
						{
							opacity = 1 - (distanceSqr - minDistanceSqr) / (maxDistanceSqr - minDistanceSqr);
							opacity = opacity * 0.5f + 0.5f;
						}
					}
					else isVisible = false;
				}
				else
				{
					distanceState = 0;
					if (screenObject.secondaryTexture != null && screenObject.secondaryTransform != null)
					{
						// Near range blends from the secondary toward the primary position in the
						// outer 20% of the squared minimum: with min 10, 9.5 m gives a blend of
						// about 0.51.
						blendStart = minDistanceSqr * 0.8f;
						if (distanceSqr > blendStart && screenObject.primaryTransform != null)
						{
							blend = Mathf.InverseLerp(blendStart, minDistanceSqr, distanceSqr);
							targetPosition = Vector3.Lerp(screenObject.secondaryTransform.position, screenObject.primaryTransform.position, blend);
						}
						else targetPosition = screenObject.secondaryTransform.position;
					}
					else isVisible = false;
				}
				viewportPosition = theCamera.WorldToViewportPoint(targetPosition);
				// Behind the camera, a marker stays only if it may show offscreen. Offscreen
				// markers are pinned to the viewport edge by their direction in camera space, and
				// their opacity is halved: a target straight to the right gives (1.5, 0.5),
				// clamped to (1, 0.5).
				if (viewportPosition.z < 0) isVisible = isVisible && screenObject.showOffscreen;
				if ((!theCamera.rect.Contains(viewportPosition) || viewportPosition.z <= 0) && screenObject.showOffscreen)
				{
					localPosition = cameraTransform.InverseTransformPoint(targetPosition);
					localPosition.z = 0;
					edgePosition = localPosition.normalized + new Vector3(0.5f, 0.5f, 0f);
					viewportPosition = new Vector3(Mathf.Clamp(edgePosition.x, 0, 1), Mathf.Clamp(edgePosition.y, 0, 1), viewportPosition.z);
					opacity *= 0.5f;
				}
				shownOpacity = opacity;
				progress = screenObject.GetProgress();
				// The team index is the controlling-team enum value minus one.
				team = (int)screenObject.curTeam - 1;
			}
			// Distance-state and visibility changes are sent as events only when they change; the
			// per-frame update follows.
			if (distanceState != screenObject.lastDistanceState)
			{
				screenObject.lastDistanceState = distanceState;
				hud.OnScreenObjectChangedDistanceState(i, distanceState);
			}
			if (isVisible != screenObject.wasActive)
			{
				screenObject.wasActive = isVisible;
				hud.OnScreenObjectChangedActiveState(i, isVisible);
			}
			hud.UpdateScreenHudObject(i, isVisible, shownOpacity, progress, team, distanceText, viewportPosition);
		}
	}

	public void AddChat(int senderID, string sender, string msg, Color color, ChatMessageType type)
	{
		hud.AddChat(senderID, sender, msg, color, type);
	}

	/// <summary>
	/// Ending chat records the time so IsChatActive stays true for 0.1 s afterward.
	/// </summary>
	public void SetChatTyping(bool typing)
	{
		isChatActive = typing;
		hud.SetChatTyping(typing);
		if (!typing) lastChatTime = Time.time;
	}

	/// <summary>
	/// Both chat callbacks are wired in Start; sending closes the input before the message goes
	/// out.
	/// </summary>
	public void OnSendChatMessage(int mode, string text)
	{
		SetChatTyping(false);
		NetworkChatScript.theInstance.SendChat(mode, text);
	}

	/// <summary>
	/// Cancelling also clears the stored draft for the current mode and releases chat focus.
	/// </summary>
	public void OnCancelChat()
	{
		SetChatTyping(false);
		NetworkChatScript.theInstance.SetChatText(curChatMode, string.Empty);
		NetworkChatScript.theInstance.setChatFocus(false);
	}

	/// <summary>
	/// True while typing and for 0.1 s after typing ends.
	/// </summary>
	public static bool IsChatActive()
	{
		return instance.isChatActive || Time.time - instance.lastChatTime < 0.1f;
	}

	public static void ShowPlayerChat(int id, string chat)
	{
		instance.hud.ShowPlayerChat(id, chat);
	}
}
