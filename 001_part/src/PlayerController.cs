/*
 * Runs one player's avatar on each machine. It handles local input, reticle aim, gun spread,
 * camera zoom and the nametag and chat bubbles drawn over the character, and it sends reloads,
 * weapon changes, item use, exits and damage to the server as RPCs. The component starts disabled
 * in Awake and is switched on only by instantiateCharacter, after the pooled character exists,
 * because Update and LateUpdate dereference theCharacter without checks. While the player sits in
 * an operable, weaponsControllerScript points at the seat's weapon. OnOperate and OnExit save and
 * restore the on-foot ammo in weaponSlot around that swap. The static reticleOver* fields are
 * written by the local player's updateGunReticle and read by every instance when it decides how to
 * show its own nametag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PlayerController : MonoBehaviour, IUpdateable
{
    public int maxHealth = 50;
    public string playerName;
    public string clanName = string.Empty;
    public CharacterControllerScript characterPrefab;
    public GameObject firstPersonArm;
    public bool isNotControllable;
    public Texture2D gunReticle;
    public Texture2D gunReticleSmall;
    public Texture2D rocketReticle;
    public Texture2D Spread_Indicator_H;
    public Texture2D Spread_Indicator_V;
    public Texture2D Center_Dot;
    public Texture2D hitMarker;
    public Texture2D noShootReticle;
    public GUIStyle chatBubbleText;
    public bool IgnoreSpaceBarSecondary;
    public Player[] attackers;
    public float fieldOfView = 60;
    public DeadReplacement deadReplacement;
    [System.NonSerialized]
    public static int reticleOverPlayerID = -1;
    [System.NonSerialized]
    public int teamID;
    [System.NonSerialized]
    public int currentTypeID;
    [System.NonSerialized]
    public Vector3 targetPoint;
    [System.NonSerialized]
    public Vector3 endPoint = Vector3.zero;
    [System.NonSerialized]
    public Vector3 gunPoint = Vector3.zero;
    [System.NonSerialized]
    public Vector3 lookPoint = Vector3.zero;
    [System.NonSerialized]
    public WeaponsController weaponsControllerScript = null;
    [System.NonSerialized]
    public NetworkPlayerScript networkPlayerScript = null;
    [System.NonSerialized]
    public static GameObject firstPersonArmInstance = null;
    [System.NonSerialized]
    public CharacterControllerScript theCharacter = null;
    [System.NonSerialized]
    public static Transform reticleOverTarget;
    [System.NonSerialized]
    public static bool reticleOverTeammate = false;
    [System.NonSerialized]
    public static int camera3rdPersonView = 0;
    [System.NonSerialized]
    public static float lastHitTime = 0;
    public bool isFiringPrimary;
    public bool isFiringSecondary;
    [System.NonSerialized]
    public bool zooming = false;
    [System.NonSerialized]
    public float hitMarkerTime = -10;
    [System.NonSerialized]
    public float gunSpread = 14;
    [System.NonSerialized]
    public float fireSpread = 1;
    [System.NonSerialized]
    public float spreadSensitivity = 1;
    [System.NonSerialized]
    public float recoilSensitivity;
    [System.NonSerialized]
    public float recoilH = 0;
    [System.NonSerialized]
    public float recoilV = 0;
    [System.NonSerialized]
    public float lastFireTime = -1;
    /// <summary>
    /// Awake replaces this with a fresh three-element array. Indices 0 to 2 are selected by the
    /// Weapon 1 to Weapon 3 keys and by the wheel, which wraps modulo 3.
    /// </summary>
    public WeaponScript[] weaponSlot;
    [System.NonSerialized]
    public int weaponIndex = 0;
    [System.NonSerialized]
    public Vector3 speed = Vector3.zero;
    [System.NonSerialized]
    public OperableController operable = null;
    [System.NonSerialized]
    public HUDObject hudObject;
    [System.NonSerialized]
    public float spreadAmount;
    /// <summary>
    /// Static scope render targets shared by every scoped gun. rtHigh (1024 square) is used while
    /// zoomed, and rtLow (32 square) keeps the idle scope lens cheap.
    /// </summary>
    static RenderTexture rtHigh = null;
    static RenderTexture rtLow = null;
    private Camera playerCamera;
    private GameObject secondaryCameraPosition;
    private float cameraRotationAngleY;
    private float cameraRotationAngleX;
    private Vector3 cameraDistance = new Vector3(0, 1.4f, 0);
    private float heightDamping = 2.0f;
    private float rotationDamping = 3.0f;
    /// <summary>
    /// Target field of view that zoomCam eases toward. It is pinned to 50 while a scope camera
    /// carries the real magnification.
    /// </summary>
    private float FOV = 50.0f;
    /// <summary>
    /// Holds the last scope zoom written by updateZoom. LateUpdate zooms toward it on foot.
    /// </summary>
    private float zoomFOV = 40.0f;
    /// <summary>
    /// Variable-scope position from 0 to 100. Wheel input moves it in steps of 15 per 0.1 of axis,
    /// and updateZoom rounds it to the weapon's zoomSteps.
    /// </summary>
    private float zoomLevel;
    private float mouseWheelInput;
    /// <summary>
    /// Primary versus secondary camera placement. FirstPersonScript is shown only in the primary
    /// position, and getCameraPrimaryPosition reports it only for the local player.
    /// </summary>
    private bool cameraPrimaryPosition = true;
    /// <summary>
    /// Vertical reticle position in bottom-origin screen pixels, as used by ViewportPointToRay.
    /// drawReticle converts it to GUI coordinates with pixelHeight minus this value.
    /// </summary>
    private float reticleVerticalPosition;
    /// <summary>
    /// Length in world units of the aim ray cast by updateGunReticle, and the distance at which
    /// endPoint is placed when nothing is hit.
    /// </summary>
    private float maxRange = 2000;
    private float lastRange = 2000;
    /// <summary>
    /// Set to 1 when the reticle is over a hostile player, vehicle or spawnable, otherwise 0.
    /// </summary>
    private int reticleTarget;
    [System.NonSerialized]
    private List<PlayerMessage> playerMessages;
    /// <summary>
    /// Time of Awake. Update ignores key input for the first second after it, and the
    /// spawn-protection checks measure from it.
    /// </summary>
    private float spawnTimer = 0;
    private float grenadeTime;
    /// <summary>
    /// Absolute time before which weapon switch input is ignored. changeWeapon and equipWeapon set
    /// it 0.6 seconds ahead.
    /// </summary>
    private float changeWeaponTimer = 0;
    /// <summary>
    /// Throttle on camera toggling and scope wheel input. After a view change, further changes wait
    /// 0.5 seconds.
    /// </summary>
    private float changeViewTimer = 0;
    private float scrollTimer = 0;
    private bool allowScrollWheel = true;
    private float checkInViewTimer = 0;
    private bool isInView;
    private bool isModifierClicked = false;
    /// <summary>
    /// Character position from the previous Update, used to derive speed when on foot.
    /// </summary>
    private Vector3 lastPosition = Vector3.zero;
    /// <summary>
    /// The spawnable that deployObject created last. If it is still parented to a hand, the next
    /// deployObject call deploys or destroys it first.
    /// </summary>
    private SpawnableObject lastDeployedObject;
    /// <summary>
    /// Absolute time when the current voice line ends. Both speak and OnSpeak set it, and the input
    /// code checks it before allowing another line.
    /// </summary>
    private float speechTimer;
    private float spawnOperableTimer;
    private float updateGunReticleTime;
    /// <summary>
    /// Time of the last periodic weapon-stat and speed check in Update. The check repeats every 3
    /// seconds.
    /// </summary>
    private float validateAntiHackTimer = 0;
    /// <summary>
    /// nameHackVisibleTime limits the OnDrawGUI count to once per second. nameHackVisibleCounter
    /// counts how often an enemy label was drawn outside the permitted distance, view and chat
    /// conditions. More than 10 such counts reports once.
    /// </summary>
    private float nameHackVisibleTime;
    private int nameHackVisibleCounter = 0;
    /// <summary>
    /// Counts the 3-second checks in Update where the ammo difference exceeded magazine size. More
    /// than 5 submits a data point.
    /// </summary>
    private int ammoHackCounter = 0;
    /// <summary>
    /// Operable state from the previous LateUpdate. The HUD object is toggled only when the state
    /// changes, so SetActive calls made elsewhere are not overridden every frame.
    /// </summary>
    private bool hadOperable = false;
    /// <summary>
    /// Absolute time when spawn protection ends. isInvincible compares Time.time with it, and 0
    /// means protection has ended.
    /// </summary>
    private float spawnProtectionTime = 0;
    [System.NonSerialized]
    public float armorStength = 1;
    [System.NonSerialized]
    public float gunStength = 1;
    /// <summary>
    /// Indexed 0 to 9 by getKeyInput. Pressing the mapped key plays voice line i to everyone, with
    /// teamOnly false.
    /// </summary>
    private static string[] commKeyNames = {
        "Quick Comm 0", "Quick Comm 1", "Quick Comm 2", "Quick Comm 3", "Quick Comm 4",
        "Quick Comm 5", "Quick Comm 6", "Quick Comm 7", "Quick Comm 8", "Quick Comm 9"
    };

    /// <summary>
    /// Boosts compound: each true call multiplies again, so two calls give 1.3 × 1.3 = 1.69. A
    /// false call returns to the neutral 1 no matter how many boosts were applied.
    /// </summary>
    public virtual void setGunBoost(bool value)
    {
        if (value) gunStength *= 1.3f;
        else gunStength = 1;
    }

    /// <summary>
    /// Compounds the same way as setGunBoost: two true calls give 2.25, and false resets to 1.
    /// </summary>
    public virtual void setArmorBoost(bool value)
    {
        if (value) armorStength *= 1.5f;
        else armorStength = 1;
    }
    /// <summary>
    /// Runs before the character exists. It disables the component, caches the network script, sets
    /// up shared static resources on first use, and starts the spawn timers that the input delay
    /// and spawn protection read.
    /// </summary>
    public virtual void Awake()
    {
        // Keeps Update and LateUpdate from running until instantiateCharacter spawns theCharacter
        // and sets enabled back to true.
        enabled = false;
        operable = null;
        networkPlayerScript = GetComponent<NetworkPlayerScript>();
        if (!NetworkFunctions.network.isServer && firstPersonArmInstance == null)
            firstPersonArmInstance = Object.Instantiate(firstPersonArm);
        // Fresh three-slot weapon array, filled elsewhere. The wheel cycling in getKeyInput
        // depends on exactly three slots.
        weaponSlot = new WeaponScript[3];
        attackers = new Player[3];
        // The render textures are static and created only once, so every scoped gun on this client
        // draws into the same two targets.
        if (rtHigh == null) rtHigh = new RenderTexture(1024, 1024, 16);
        if (rtLow == null) rtLow = new RenderTexture(32, 32, 16);
        // Removes every '<' from the name before it is drawn by GUI.Label in OnDrawGUI.
        playerName = playerName.Replace("<", string.Empty);
        // Six seconds of spawn protection from now. isInvincible and allowEnterSpawnProtection
        // measure against this.
        spawnProtectionTime = Time.time + 6f;
        spawnTimer = Time.time;
        // HUD registration happens only on clients. OnDestroy unregisters under the same client
        // check, keeping the calls paired.
        if (!NetworkFunctions.network.isServer) HUDController.registerUpdateableGUIs(this);
    }
    public virtual void Start()
    {
        playerMessages = new List<PlayerMessage>();
        reticleVerticalPosition = Screen.height / 2;
    }

    /// <summary>
    /// Undoes Awake's HUD registration and removes this player's HUD entry. It also destroys the
    /// separately created HUD object and any open parachute, which would otherwise outlive the
    /// player.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (!NetworkFunctions.network.isServer)
        {
            HUDController.unregisterUpdateableGUIs(this);
            HUDController.instance.OnPlayerLeft(networkPlayerScript.playerID);
        }

        if (hudObject != null)
            Destroy(hudObject.gameObject);
        // The parachute is its own object, so it is destroyed explicitly and the motor flag is
        // cleared first.
        if (theCharacter != null && theCharacter.parachute != null)
        {
            theCharacter.motor.parachuteDeployed = false;
            Destroy(theCharacter.parachute.gameObject);
        }
    }
    public virtual void DoUpdate()
    {
    }

    /// <summary>
    /// Called each frame through the updateable GUI registration. It places this player's HUD
    /// marker over the character and picks a visibility state for it: 0 hidden, 1 reduced and 2
    /// full. It also expires the oldest chat line.
    /// </summary>
    public virtual void DoLateUpdate()
    {
        Vector3 centeredPosition = new Vector3();
        // Anchor point for the marker. When the character is culled while seated, the anchor is
        // raised by half the operable's height. When the character is visible, the top of the head
        // collider is used. Otherwise the anchor is 2 units above the feet.
        if (operable != null && !theCharacter.cullingComponent.IsVisible())
            centeredPosition = theCharacter.transform.position + Vector3.up * (operable.bounds.size.y * 0.5f);
        else if (theCharacter.cullingComponent.IsVisible())
            centeredPosition = theCharacter.headCollider.transform.position + theCharacter.headCollider.center + new Vector3(0, theCharacter.headCollider.radius, 0);
        else
            centeredPosition = theCharacter.transform.position + new Vector3(0, 2, 0);
        HUDController.instance.UpdatePlayerScreenPosition(networkPlayerScript.playerID, centeredPosition);

        // With no viewed player, or when this is the local or viewed player, its own marker is
        // hidden.
        if (GameControllerScript.thePlayerController == null)
            HUDController.instance.UpdatePlayerVisibility(networkPlayerScript.playerID, 0);
        else if (networkPlayerScript.isMine() || GameControllerScript.thePlayerController == this)
            HUDController.instance.UpdatePlayerVisibility(networkPlayerScript.playerID, 0);
        else
        {
            int newState;
            // In free-for-all (teamCount 0) everyone is an enemy. Otherwise a player is an enemy
            // when their team differs from the viewed player's team or from the client's own team.
            bool isEnemy = (ClientScript.teamCount == 0 || GameControllerScript.thePlayerController.teamID != teamID || (ClientScript.teamID != -1 && ClientScript.teamID != teamID));
            // Squared distances are compared with 9 and 400, which are 3 and 20 world units.
            float sqrDistanceToViewer = (playerCamera.transform.position - theCharacter.transform.position).sqrMagnitude;
            if (ClientScript.mapID == 14 && !ClientScript.allowKillInBaseCamp) isEnemy = false;

            // Friendly players are always treated as in view, whether on foot or in an operable.
            // Enemies never are.
            this.isInView = !isEnemy && !operable;
            if (!isEnemy && operable) isInView = true;
            Vector3 screenPos = playerCamera.WorldToScreenPoint(centeredPosition);
            // True when the marker lies within 5% of the screen size of the centre on both axes.
            // For example, on a 1920×1080 screen that is 96 by 54 pixels.
            bool isInScreenCenter = Mathf.Abs(Screen.width / 2 - screenPos.x) < Screen.width * 0.05f && Mathf.Abs(Screen.height / 2 - screenPos.y) < Screen.height * 0.05f;
            bool isReticleOverTarget = reticleOverTarget != null && (reticleOverTarget == transform || reticleOverTarget == transform.root);
            if (isEnemy)
            {
                // Enemies get a full marker only within 3 units, or within 20 units when they are
                // in an operable or under the reticle. Otherwise the marker is hidden.
                if (sqrDistanceToViewer < 9 || ((operable || isReticleOverTarget) && sqrDistanceToViewer < 400))
                    newState = 2;
                else
                    newState = 0;

                // The invincibility indicator is driven only for clients whose
                // LobbyController.role is at least 4. For enemies it also requires the reticle to
                // be on them.
                if (LobbyController.role >= 4)
                    HUDController.instance.SetPlayerInvincibleState(networkPlayerScript.playerID, isInvincible() && isReticleOverTarget);
            }
            else
            {
                // True while the viewing player is zoomed on foot. Friendly markers are then
                // hidden if the current gun has a scope camera, or reduced to state 1 if it does
                // not.
                bool inAdvancedSniperScope = GameControllerScript.thePlayerController &&
                    GameControllerScript.thePlayerController.operable == null &&
                    GameControllerScript.thePlayerController.operable == null &&
                    GameControllerScript.thePlayerController.isZooming();

                // Friendly players get a full marker when the viewer is not zoomed and the player
                // is within 20 units, under the reticle, at screen centre, or has chat showing.
                if (!inAdvancedSniperScope && (sqrDistanceToViewer < 400 || isReticleOverTarget || isInScreenCenter ||
                    (playerMessages != null && playerMessages.Count > 0)))
                    newState = 2;
                else if (inAdvancedSniperScope && GameControllerScript.thePlayerController.weaponsControllerScript.currentGun.scopeCamera != null)
                    newState = 0;
                else
                    newState = 1;

                if (LobbyController.role >= 4)
                    HUDController.instance.SetPlayerInvincibleState(networkPlayerScript.playerID, isInvincible());
            }
            HUDController.instance.UpdatePlayerVisibility(networkPlayerScript.playerID, newState);
        }
        // Only the last (oldest) message is checked, so at most one expired line is removed per
        // call.
        if (playerMessages != null && playerMessages.Count > 0)
        {
            int i = playerMessages.Count - 1;
            if (Time.time - playerMessages[i].timer > 8)
                playerMessages.RemoveAt(i);
        }
    }

    /// <summary>
    /// Per-frame local work. It reads input, moves the vertical reticle with the mouse and clamps
    /// it, and derives speed. The periodic consistency checks and the kill plane run only for the
    /// owning client.
    /// </summary>
    public virtual void Update()
    {
        if (!isNotControllable)
        {
            // Input waits one second after spawn and is skipped entirely while the rocket camera
            // is active.
            if (Time.time > spawnTimer + 1 && !CameraControllerScript.isRocketCam())
                this.getKeyInput();
            // A seat whose primary camera type is not Standard pins the reticle to the vertical
            // centre instead of following the mouse.
            bool isModifiedView = false;
            if (operable != null)
            {
                OperableSeat seat = operable.getPlayerSeat(this);
                if (seat)
                {
                    OperableCameraType cameraType = seat.primCameraType;
                    if (cameraType == OperableCameraType.Standard)
                        isModifiedView = false;
                    else
                        isModifiedView = true;
                }
            }
            if (isModifiedView)
                reticleVerticalPosition = Screen.height / 2;
            else
            {
                if (GameControllerScript.allowMouseInput)
                {
                    // Mouse delta is scaled by sensitivity × 8 pixels, and is negated when inverse
                    // look is on.
                    float mouseV = InputMapper.GetAxis("AimV") * GameSettingsController.mouseSensitivity * 8;
                    if (GameSettingsController.inverseLook)
                        mouseV = -mouseV;
                    reticleVerticalPosition += mouseV;
                }

                // The reticle is clamped between 35% and 99% of the screen height, or between 5%
                // and 99% while zoomed. For example, on a 1080-pixel screen unzoomed, it stays
                // between 378 and 1069.2.
                if (reticleVerticalPosition > Screen.height * 0.99f)
                    reticleVerticalPosition = Screen.height * 0.99f;
                if (!this.zooming)
                {
                    if (reticleVerticalPosition < Screen.height * 0.35f)
                        reticleVerticalPosition = Screen.height * 0.35f;
                }
                else
                {
                    if (reticleVerticalPosition < Screen.height * 0.05f)
                        reticleVerticalPosition = Screen.height * 0.05f;
                }
            }
            if (operable)
                speed = operable.velocity;
            else
            {
                // Finite-difference velocity. The first frame after spawn measures from
                // Vector3.zero, because lastPosition starts there.
                speed = (theCharacter.transform.position - lastPosition) / Time.deltaTime;
                lastPosition = theCharacter.transform.position;
            }
        }
        // Turns off the fisheye effect that updateZoom enables for scoped zoom whenever this owner
        // is not zooming.
        if (networkPlayerScript.isMine() && !zooming && CameraControllerScript.fisheye)
            CameraControllerScript.fisheye.enabled = false;
        // Every 3 seconds the owner checks each weapon's item stats, the character's top forward
        // speed and the primary ammo counters.
        if (networkPlayerScript.isMine() && (Time.time - validateAntiHackTimer > 3))
        {
            validateAntiHackTimer = Time.time;
            foreach (WeaponScript weapon in weaponSlot)
            {
                if (weapon)
                {
                    // Each equipped weapon's ItemScript validates its own stats. On failure the
                    // item id is logged and a WeaponStats3 kick is requested through kickAntiHack.
                    if (!((ItemScript)weapon.GetComponent(typeof(ItemScript))).validateAntiHack())
                    {
                        LogMgr.LogWarning(((ItemScript)weapon.GetComponent(typeof(ItemScript))).id + string.Empty);
                        kickAntiHack(DataPointType.WeaponStats3);
                    }
                }
            }

            // The static flag means the speed report is sent only once per session, even though
            // the check repeats every 3 seconds.
            if (!AnalyticsManager.speedHack1 && theCharacter.motor.maxForwardSpeed > 10.675f)
            {
                AnalyticsManager.speedHack1 = true;
                MSConnectionClientSide.theInstance.kickAntiHack(DataPointType.SpeedHack1);
            }

            if (!AnalyticsManager.ammoHack && weaponsControllerScript && weaponsControllerScript.primaryHUDTexture)
            {
                // The difference exceeds the magazine size only when the counter is negative. For
                // example, capacity 30 and counter -1 give 31. Six such checks, each 3 seconds
                // apart, submit the AmmoHack data point once.
                int diff = weaponsControllerScript.primaryAmmoCount - weaponsControllerScript.primaryAmmoCounter;
                if (diff > weaponsControllerScript.primaryAmmoCount)
                {
                    ammoHackCounter++;
                    Debug.LogWarning("Possible ammo hack");
                    if (ammoHackCounter > 5)
                    {
                        Debug.LogWarning("Ammo hack detected!");
                        AnalyticsManager.submitDataPoint(DataPointType.AmmoHack);
                        AnalyticsManager.ammoHack = true;
                    }
                }
            }
        }
        // Falling below y = -400 deals 100000 damage with the KillZone zone. applyPlayerDamage
        // lets that zone bypass the map, friendly-fire and invincibility filters.
        if (networkPlayerScript.isMine())
            if (theCharacter.transform.position.y < -400)
                applyPlayerDamage(100000, "KillZone", ClientScript.playerID, 0);
    }

    /// <summary>
    /// Runs after movement. The local player refreshes reticle aim and spread, the HUD object
    /// follows operable state changes, and the viewed player updates its camera and eases the field
    /// of view toward its zoom or default value.
    /// </summary>
    public virtual void LateUpdate()
    {
        if (networkPlayerScript.isMine() && !isNotControllable)
        {
            // Passing false means the aim ray is cast without a random spread offset. That offset
            // is applied only when updateGunReticle(true) is called.
            updateGunReticle(false);
            updateGunSpread();
        }
        if (hudObject != null)
        {
            if (operable != null && !hadOperable)
                hudObject.gameObject.SetActive(false);
            else if (operable == null && hadOperable)
                hudObject.gameObject.SetActive(true);
            hadOperable = operable != null;
        }
        if (GameControllerScript.thePlayerController == this)
        {
            this.updateCamera();
            // Zoom is kept while not in iron sight, or while in iron sight and not reloading the
            // primary. Seated players use the seat weapon's primary or secondary zoom depending on
            // the camera position.
            if (zooming && (!isIronSight() || !weaponsControllerScript.isReloadingPrimary()))
            {
                if (operable)
                {
                    if (cameraPrimaryPosition) zoomCam(weaponsControllerScript.primaryZoom);
                    else zoomCam(weaponsControllerScript.secondaryZoom);
                }
                else
                    zoomCam(this.zoomFOV);
            }
            else
            {
                // With no zoom the target field of view is 60, or 50 while sprinting on foot.
                // zoomCam eases toward it each frame until fieldOfView matches.
                float scopeFOV = 60;
                if (!operable && theCharacter.motor.isSprinting) scopeFOV = 50;
                if (fieldOfView != scopeFOV)
                    zoomCam(scopeFOV);
            }
        }
    }

    /// <summary>
    /// Immediate-mode GUI for this player. It draws the nametag, class icon, level and clan over
    /// other players, the reticle and hit marker for the local or viewed player, and the fading
    /// chat bubbles stacked above the head.
    /// </summary>
    public virtual void OnDrawGUI()
    {
        // Nothing is drawn during the rocket camera or the game menu, or when the network is not
        // running as a client.
        if (CameraControllerScript.isRocketCam() || GameControllerScript.getGameMenuVisible() || !NetworkFunctions.network.isClient) return;
        bool isEnemy = false;
        float s = LobbyController.scaleRatio;
        Vector3 characterPosition = Vector3.zero;
        Vector2 textSize = new Vector2();
        Vector2 clanSize = new Vector2();
        Vector2 levelSize = new Vector2();
        bool isMine = networkPlayerScript.isMine();
        int classIconIndex = 0;
        string shownName = null;
        int nameLength = 15;
        // The nametag branch is skipped for the local player, and also while the viewing player is
        // looking through an iron sight whose gun has a scope camera.
        if (!isMine && !(GameControllerScript.thePlayerController && GameControllerScript.thePlayerController.weaponsControllerScript
            && GameControllerScript.thePlayerController.weaponsControllerScript.currentGun && GameControllerScript.thePlayerController.weaponsControllerScript.currentGun.scopeCamera
            && GameControllerScript.thePlayerController.isIronSight()))
        {
            isEnemy = (ClientScript.teamCount == 0 || (GameControllerScript.thePlayerController != null && GameControllerScript.thePlayerController.teamID != teamID) || (ClientScript.teamID != -1 && ClientScript.teamID != teamID));
            float sqrDistanceToViewer = (playerCamera.transform.position - theCharacter.transform.position).sqrMagnitude;
            //BaseCamp
            if (ClientScript.mapID == 14 && !ClientScript.allowKillInBaseCamp) isEnemy = false;
            this.isInView = !isEnemy && !operable;
            if (!isEnemy && operable) isInView = true;

            // A tag is considered only for players in view (friendly), within 20 units, or with
            // chat showing.
            if (isInView || sqrDistanceToViewer < 400 || playerMessages.Count > 0)
            {
                if (!GameSettingsController.hideHUD && !(GameControllerScript.thePlayerController == this))
                {
                    // Enemies get a tag only when the local viewer, not in iron sight, has the
                    // reticle on them, or when they are within 3 units, or within 20 units while
                    // in an operable. Friendly players always pass this test.
                    if (((reticleOverTarget == transform) && GameControllerScript.thePlayerController && GameControllerScript.thePlayerController.networkPlayerScript.isMine() && !GameControllerScript.thePlayerController.isIronSight()) || (isEnemy && (sqrDistanceToViewer < 9 || operable && sqrDistanceToViewer < 400)) || !isEnemy)
                    {
                        // Screen position of the top of the head collider, shifted 10 scaled
                        // pixels right and up. A z value above 0 means the point is in front of
                        // the camera.
                        characterPosition = playerCamera.WorldToScreenPoint(theCharacter.headCollider.transform.position + theCharacter.headCollider.center + new Vector3(0, theCharacter.headCollider.radius, 0));
                        characterPosition.y += 10 * s;
                        characterPosition.x += 10 * s;
                        if (characterPosition.z > 0)
                        {
                            // Full label for points closer than 9 units of camera depth, for
                            // enemies, at screen centre when nothing is targeted, or when the
                            // reticle is on this player's root. Other friendly players get only
                            // the class icon.
                            if (characterPosition.z < 9 || isEnemy || ((!reticleOverTarget && (Mathf.Abs(Screen.height * 0.5f - characterPosition.y) < Screen.height * 0.05f && Mathf.Abs(Screen.width * 0.5f - characterPosition.x) < Screen.width * 0.05f)) || (reticleOverTarget != null && (reticleOverTarget == transform.root))))
                            {

                                shownName = playerName;
                                // Names longer than 15 characters are cut. For example, a
                                // 20-character name shows its first 15 characters followed by
                                // "...".
                                if (shownName.Length > nameLength) shownName = shownName.Substring(0, nameLength) + "...";
                                textSize = GUI.skin.label.CalcSize(new GUIContent(shownName));
                                // Clan names under 6 characters are drawn in brackets after the
                                // level. Longer ones go on their own line above, and the name is
                                // lifted by an offset of 20 × s to make room.
                                if (clanName != string.Empty && clanName.Length < 6) clanSize = GUI.skin.label.CalcSize(new GUIContent("[" + clanName + "]"));
                                Player player = ClientScript.players[networkPlayerScript.playerID];
                                levelSize = GUI.skin.label.CalcSize(new GUIContent("(" + player.level + ")"));
                                int offset = 0;
                                if (clanName != string.Empty && clanName.Length >= 6) offset = (int)(20 * s);

                                // The class icon takes the team colour in team games, or a colour
                                // chosen by currentTypeID for friendly players on map 14.
                                if (ClientScript.teamCount != 0 && networkPlayerScript.teamID != -1) GUI.color = GameControllerScript.theHudController.teamColors[networkPlayerScript.teamID];
                                else if (ClientScript.mapID == 14 && !isEnemy) GUI.color = GameControllerScript.theHudController.teamColors[currentTypeID];

                                classIconIndex = networkPlayerScript.infantryClass;
                                // Class indices -1, 4 and 6 fall back to icon 0.
                                if (classIconIndex == -1 || classIconIndex == 4 || classIconIndex == 6) classIconIndex = 0;
                                GUI.Label(new Rect(characterPosition.x - textSize.x / 2 - 22 * s, Screen.height - characterPosition.y - textSize.y - offset - s, 22 * s, 22 * s), GameControllerScript.theHudController.classIcons[classIconIndex]);
                                // Each label is drawn twice: a 55% black copy offset by 1 pixel as
                                // a shadow, then the coloured text.
                                GUI.color = new Color(0, 0, 0, 0.55f);
                                GUI.Label(new Rect(characterPosition.x - textSize.x / 2 + 1, (Screen.height - characterPosition.y - textSize.y - offset) + 1, textSize.x, textSize.y), shownName);
                                GUI.Label(new Rect(characterPosition.x + textSize.x / 2 + 1, (Screen.height - characterPosition.y - textSize.y - offset) + 1, levelSize.x, levelSize.y), "(" + player.level + ")");
                                if (isEnemy)
                                {
                                    GUI.color = Color.red;
                                    // Repaint-only, at most once per second. It counts cases where
                                    // an enemy label is drawn while the player is outside 20
                                    // units, not in view and has no chat. The count reaches here
                                    // only through the reticle-over-target path. The eleventh
                                    // count reports once.
                                    if (Event.current.type == EventType.Repaint && !isInView && sqrDistanceToViewer >= 400
                                   && playerMessages.Count <= 0 && (Time.time - nameHackVisibleTime > 1))
                                    {
                                        nameHackVisibleTime = Time.time;
                                        nameHackVisibleCounter++;
                                        if (nameHackVisibleCounter > 10 && !AnalyticsManager.nameVisibleHack)
                                        {
                                            AnalyticsManager.nameVisibleHack = true;
                                            MSConnectionClientSide.theInstance.kickAntiHack(DataPointType.NameVisibleHack2);
                                        }
                                    }
                                }
                                else if (player.adminRole == 1)
                                    GUI.color = Color.green;
                                else
                                    GUI.color = Color.white;
                                GUI.Label(new Rect(characterPosition.x - textSize.x / 2, Screen.height - characterPosition.y - textSize.y - offset, textSize.x, textSize.y), shownName);
                                if (!isEnemy) GUI.color = Color.green;
                                GUI.Label(new Rect(characterPosition.x + textSize.x / 2, Screen.height - characterPosition.y - textSize.y - offset, levelSize.x, levelSize.y), "(" + player.level + ")");
                                if (clanName != string.Empty)
                                {
                                    Rect clanRect = new Rect();
                                    string clanLabel = null;
                                    // A short clan is drawn in brackets to the right of the level.
                                    // A long clan is centred above the name, with textSize reused
                                    // for the clan's own size.
                                    if (clanName.Length < 6)
                                    {
                                        clanRect = new Rect(characterPosition.x + textSize.x * 0.5f + levelSize.x, Screen.height - characterPosition.y - textSize.y, clanSize.x, clanSize.y);
                                        clanLabel = "[" + clanName + "]";
                                    }
                                    else
                                    {
                                        textSize = GUI.skin.label.CalcSize(new GUIContent(clanName));
                                        clanRect = new Rect(characterPosition.x - textSize.x * 0.5f, Screen.height - characterPosition.y - textSize.y - s, textSize.x, textSize.y);
                                        clanLabel = clanName;
                                    }
                                    GUI.color = new Color(0, 0, 0, 0.55f);
                                    GUI.Label(new Rect(clanRect.x + 1, clanRect.y + 1, clanRect.width, clanRect.height), clanLabel);
                                    GUI.color = Color.yellow;
                                    GUI.Label(clanRect, clanLabel);
                                    GUI.color = Color.white;
                                }
                            }
                            else if (characterPosition.z > 0 && characterPosition.z > 0)
                            {
                                if (ClientScript.teamCount != 0 && networkPlayerScript.teamID != -1) GUI.color = GameControllerScript.theHudController.teamColors[networkPlayerScript.teamID];
                                else if (ClientScript.mapID == 14 && !isEnemy) GUI.color = GameControllerScript.theHudController.teamColors[currentTypeID];
                                classIconIndex = networkPlayerScript.infantryClass;
                                if (classIconIndex == -1 || classIconIndex == 4 || classIconIndex == 6) classIconIndex = 0;
                                GUI.Label(new Rect(characterPosition.x - 21 * s, Screen.height - characterPosition.y - 23 * s, 23 * s, 23 * s), GameControllerScript.theHudController.classIcons[classIconIndex]);
                            }
                        }
                    }
                }
            }
            // When this non-local player is the one being viewed, its hit marker shows for 0.2
            // seconds after a hit, and the reticle is drawn at the vertical centre of the camera.
            if (GameControllerScript.thePlayerController == this)
            {
                if (Time.time - hitMarkerTime < 0.2f) drawReticle(hitMarker);
                else
                    GUI.color = Color.white;
                if ((Mathf.Abs(theCharacter.camLocationSprint.x) < 0 && !getCameraPrimaryPosition()) || !theCharacter.motor.isSprinting)
                    drawReticle(playerCamera.pixelHeight / 2);
            }
        }
        else
        {
            if (isMine)
            {
                // The local player's reticle follows reticleVerticalPosition, flipped from
                // bottom-origin screen pixels to top-origin GUI pixels.
                if ((Mathf.Abs(theCharacter.camLocationSprint.x) < 0 && !getCameraPrimaryPosition()) || !theCharacter.motor.isSprinting)
                    drawReticle((int)(playerCamera.pixelHeight - reticleVerticalPosition));
                if (!operable && Time.time - hitMarkerTime < 0.2f) drawReticle(hitMarker);
            }
        }

        //Draw player chat messsge
        if (!GameSettingsController.hideHUD && !GameSettingsController.hideChat && playerMessages.Count > 0)
        {
            // Reuses the head anchor computed for the nametag. It is recomputed only when the tag
            // path did not set it.
            if (characterPosition == Vector3.zero)
            {
                characterPosition = playerCamera.WorldToScreenPoint(theCharacter.headCollider.transform.position + theCharacter.headCollider.center + new Vector3(0, theCharacter.headCollider.radius, 0));
                characterPosition.y += 10 * s;
                characterPosition.x += 10 * s;
            }
            // Bubbles show for enemies within 30 units of camera depth and for friendly players
            // within 100.
            if (characterPosition.z > 0 && (isEnemy && characterPosition.z < 30 || !isEnemy && !(characterPosition.z >= 100)))
            {
                GUI.color = Color.white;
                PlayerMessage aMessage = null;
                float strength = 0;
                for (int i = 0; i < playerMessages.Count; i++)
                {
                    aMessage = playerMessages[i];
                    // Expired messages sit at the end of the list, since new ones are inserted at
                    // 0. The first expired one and everything older are removed together, and
                    // drawing stops.
                    if (Time.time - aMessage.timer >= 8) { for (int j = playerMessages.Count - 1; j >= i; j--) playerMessages.RemoveAt(j);
                        break;
                    }
                    //Fade after a point
                    if (Time.time - aMessage.timer > 6)
                        strength = (8 - (Time.time - aMessage.timer)) / 2;
                    else
                        strength = 1;
                    textSize = GUI.skin.label.CalcSize(new GUIContent(aMessage.message));
                    // Message i is placed i + 3 line heights (text height plus 1.7) above the
                    // anchor, so the newest line sits lowest and older lines stack upward.
                    Rect totalBox = new Rect(characterPosition.x - textSize.x / 2, Screen.height - characterPosition.y - (textSize.y + 1.7f) * (i + 3), textSize.x, textSize.y);
                    GUI.color = new Color(0, 0, 0, 0.7f * strength);
                    GUI.Box(new Rect(totalBox.x - 8, totalBox.y - 3, totalBox.width + 16, totalBox.height + 6), string.Empty);
                    GUI.color = new Color(1, 1, 1, strength);
                    GUI.Label(totalBox, aMessage.message);
                }
                // Leaves GUI.color fully opaque so later GUI drawing is not faded.
                Color gColor = GUI.color;
                gColor.a = 1;
                GUI.color = gColor;
            }
        }
    }
    /// <summary>
    /// Draws the main reticle at a GUI y position. On foot it shows the scope overlay when zoomed,
    /// the no-shoot mark over teammates, or four spread ticks when not in iron sight. Seated, it
    /// draws the seat's reticle unless the seat aligns its reticle to the weapon.
    /// </summary>
    public virtual void drawReticle(int yPosition)
    {
        if (!operable)
        {
            if (zooming && weaponsControllerScript.scopeTexture)
            {
                GUI.color = Color.white;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), weaponsControllerScript.scopeTexture, ScaleMode.ScaleAndCrop);
            }
            else if (networkPlayerScript.isMine() && reticleOverTeammate)
                drawReticle(noShootReticle);
            else if (!isIronSight())
            {
                // The tick gap grows with spread, narrows as the field of view widens, and scales
                // with screen height. For example, spread 15 at fov 60 on a 1000-pixel screen
                // gives 15 × 1 × 2 = 30 pixels, with a floor of 5.
                int reticleSize = (int)(spreadAmount * 60f / fieldOfView * (Screen.height / 500f));
                if (reticleSize < 5) reticleSize = 5;
                // Screen.height / 550 is integer division. A 1080-pixel screen gives 1 × 2 = 2,
                // and a 1200-pixel screen gives 2 × 2 = 4. The minimum is 2.
                float h = (Screen.height / 550) * 2;
                if (h < 2) h = 2;
                float x1 = Screen.width * 0.5f - h * 0.5f;
                float y = yPosition - h * 0.5f;
                // The spread ticks are hidden for the 0.2 seconds while the hit marker is shown
                // instead.
                if (!(Time.time - hitMarkerTime < 0.2f))
                {
                    // Each tick is 9 by 2 pixels and sits just outside the reticleSize gap: left,
                    // right, above and below the centre.
                    GUI.DrawTexture(new Rect(x1 - reticleSize - 9, y, 9, 2), Spread_Indicator_H);
                    GUI.DrawTexture(new Rect(x1 + reticleSize + 1, y, 9, 2), Spread_Indicator_H);
                    GUI.DrawTexture(new Rect(x1, y - reticleSize - 9, 2, 9), Spread_Indicator_V);
                    GUI.DrawTexture(new Rect(x1, y + reticleSize + 1, 2, 9), Spread_Indicator_V);
                }
            }


        }
        else
        {
            // A seat weapon with a scope texture covers the screen while the camera is in the
            // primary position.
            if (getCameraPrimaryPosition() && weaponsControllerScript && weaponsControllerScript.scopeTexture)
            {
                GUI.color = Color.white;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), weaponsControllerScript.scopeTexture, ScaleMode.ScaleAndCrop);
            }
            OperableSeat seat = operable.getPlayerSeat(this);
            // Seats with a weapon-aligned reticle draw nothing in this method, including the
            // no-shoot and hit markers.
            if (!seat.useWeaponAlignedReticle)
            {
                OperableCameraType cameraType = seat.primCameraType;
                // Standard cameras fall back to a 32-pixel gunReticle centred on the camera. Other
                // camera types fall back to rocketReticle at its native size.
                if (cameraType == OperableCameraType.Standard)
                {
                    if (seat.reticle)
                        GUI.DrawTexture(new Rect(Screen.width / 2 - seat.reticle.width / 2, yPosition - seat.reticle.height / 2, seat.reticle.width, seat.reticle.height), seat.reticle);
                    else
                        GUI.DrawTexture(new Rect(playerCamera.pixelWidth / 2 - 16, yPosition - 16, 32, 32), gunReticle);
                }
                else
                {
                    if (seat.reticle)
                        GUI.DrawTexture(new Rect(Screen.width / 2 - seat.reticle.width / 2, yPosition - seat.reticle.height / 2, seat.reticle.width, seat.reticle.height), seat.reticle);
                    else
                        GUI.DrawTexture(new Rect(Screen.width / 2 - rocketReticle.width / 2, yPosition - rocketReticle.height / 2, rocketReticle.width, rocketReticle.height), rocketReticle);
                }
                if (networkPlayerScript.isMine() && reticleOverTeammate)
                    drawReticle(noShootReticle);
                if (Time.time - hitMarkerTime < 0.2f) drawReticle(hitMarker);
            }
        }
    }
    /// <summary>
    /// Draws a square marker texture such as the hit marker or no-shoot mark. Its size is
    /// hitMarker.width times the integer Screen.height / 550, and never smaller than
    /// hitMarker.width. It is centred on the reticle, or on the projected sight point while in iron
    /// sight.
    /// </summary>
    public virtual void drawReticle(Texture2D reticle)
    {
        int yPosition = (int)(playerCamera.pixelHeight - reticleVerticalPosition);
        float reticleSize = (Screen.height / 550) * hitMarker.width;
        if (reticleSize < hitMarker.width) reticleSize = hitMarker.width;
        Vector3 reticlePosition = new Vector3();
        reticlePosition.x = Screen.width * 0.5f - reticleSize * 0.5f;
        reticlePosition.y = yPosition - reticleSize * 0.5f;
        // In iron sight the marker follows the projected scope aim locator or iron-sight tip. Its
        // y is flipped from screen space to GUI space and centred on that point.
        if (isIronSight())
        {
            if (weaponsControllerScript.currentGun.scopeCamera && weaponsControllerScript.currentGun.scopeAimLocator)
                reticlePosition = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.scopeAimLocator.position);
            else
                reticlePosition = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.ironSightTip.position);
            reticlePosition.x -= reticleSize * 0.5f;
            reticlePosition.y = Screen.height - (reticlePosition.y + reticleSize * 0.5f);
        }
        GUI.DrawTexture(new Rect(reticlePosition.x, reticlePosition.y, reticleSize, reticleSize), reticle, ScaleMode.ScaleToFit);
    }
    /// <summary>
    /// Screen-space aim point for other systems. Seated players use the seat's reticle position
    /// with y flipped by Screen.height. On foot it is the projected scope locator, the iron-sight
    /// tip, or the screen centre from GUIControl.halfScreen.
    /// </summary>
    public virtual Vector3 GetAimScreenPosition()
    {
        Vector3 pos;
        if (operable != null)
        {
            Vector2 point = getReticlePosition(operable.getPlayerSeat(this));
            point.y = Screen.height - point.y;
            pos = point;
        }
        else
        {
            if (weaponsControllerScript.currentGun.scopeCamera && weaponsControllerScript.currentGun.scopeAimLocator)
                pos = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.scopeAimLocator.position);
            else if (isIronSight())
                pos = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.ironSightTip.position);
            else
                pos = new Vector2(GUIControl.halfScreen.x, GUIControl.halfScreen.y);
        }
        return pos;
    }

    /// <summary>
    /// Per-frame local controls, called by Update after the spawn delay. It handles reload, aim,
    /// voice lines, weapon and camera switches, item slots and exit. Firing is read after the
    /// allowKeyInput block, but it also requires allowKeyInput to actually fire.
    /// </summary>
    public virtual void getKeyInput()
    {
        if (GameControllerScript.allowKeyInput)
        {
            if (weaponsControllerScript)
            {
                // Reload needs a reload-capable weapon, no pending reload, not being in free fall
                // on foot, no attack or deploy animation, and a primary that has fired at least
                // once or a secondary that is not reloading.
                if ((weaponsControllerScript.primaryUseReload || weaponsControllerScript.secondaryUseReload) && InputMapper.GetKeyDown("Reload") && !weaponsControllerScript.waitForReload && (!theCharacter.motor.isFreeFalling() || operable) && !theCharacter.theAnimationController.isAttacking() && !theCharacter.theAnimationController.isDeployingObject() && ((weaponsControllerScript.primaryUseReload && !weaponsControllerScript.isReloadingPrimary() && weaponsControllerScript.primaryAmmoCounter > 0) || (weaponsControllerScript.secondaryUseReload && !weaponsControllerScript.isReloadingSecondary())))
                {
                    if (operable)
                    {
                        // A full reserve means the total counter is at least magazine size ×
                        // clips. For example, 30 × 3 = 90. Seated, reload is refused only when
                        // both weapons are full. On foot only the primary is checked. Refusal
                        // plays the out sound.
                        if (weaponsControllerScript.primaryClips > 0 && weaponsControllerScript.primaryTotalAmmoCounter >= weaponsControllerScript.primaryAmmoCount * weaponsControllerScript.primaryClips
                            && weaponsControllerScript.secondaryClips > 0 && weaponsControllerScript.secondaryTotalAmmoCounter >= weaponsControllerScript.secondaryAmmoCount * weaponsControllerScript.secondaryClips)
                        {
                            weaponsControllerScript.playSecondaryOutSound();
                            return;
                        }
                    }
                    else
                    {
                        if (weaponsControllerScript.primaryClips > 0 && weaponsControllerScript.primaryTotalAmmoCounter >= weaponsControllerScript.primaryAmmoCount * weaponsControllerScript.primaryClips)
                        {
                            weaponsControllerScript.playPrimaryOutSound();
                            return;
                        }
                    }
                    // waitForReload is set before the RPC, so further Reload presses are ignored
                    // until something clears it.
                    weaponsControllerScript.waitForReload = true;
                    NetworkFunctions.network.RPC(GameNetworkCommand.ATTEMPT_RELOAD, RPCMode.Server, new object[] { ClientScript.serverID });
                }
            }

            // In hold-to-aim mode zoom follows the key state. toggleZoom flips the state, so it is
            // started only when the current state differs from the desired one.
            if (GameSettingsController.holdAimKey)
            {
                bool aAim = InputMapper.GetKey("Aim");
                bool aSecondaryFire = InputMapper.GetKey("Secondary Fire");
                if (operable)
                {
                    //If in vehicle, secondary sniper fire should allow aim too
                    if (aAim || aSecondaryFire && !weaponsControllerScript.hasSecondaryWeapons)
                    {
                        if (!zooming)
                            StartCoroutine(toggleZoom());
                    }
                    else
                    {
                        if (zooming)
                            StartCoroutine(toggleZoom());
                    }
                }
                else
                {
                    // On foot, hold-to-aim works only with a zoomable weapon in the current slot,
                    // while shooting is allowed and the primary is not reloading.
                    if (weaponsControllerScript && weaponSlot[weaponIndex].allowZoom && theCharacter.theAnimationController.allowShooting() && !weaponsControllerScript.isReloadingPrimary())
                    {
                        if (aAim || aSecondaryFire)
                        {
                            if (!zooming)
                                StartCoroutine(toggleZoom());
                        }
                        else if (zooming)
                            StartCoroutine(toggleZoom());
                    }
                }
            }
            else if (weaponsControllerScript && InputMapper.GetKeyDown("Aim"))
            {
                if (zooming || !theCharacter.theAnimationController.isAttacking())
                {
                    if (operable || !weaponsControllerScript.isReloadingPrimary())
                    {
                        if (operable || theCharacter.theAnimationController.allowShooting())
                            StartCoroutine(toggleZoom());
                    }
                }
            }
            if (InputMapper.GetKey("Voice Comm"))
            {
                if (Time.time > speechTimer)
                    if (Input.GetKeyDown(KeyCode.Alpha1))
                        speak(1, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha2))
                        speak(2, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha3))
                        speak(3, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha4))
                        speak(4, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha5))
                        speak(5, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha6))
                        speak(6, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha7))
                        speak(7, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha8))
                        speak(8, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha9))
                        speak(9, false);
                    else if (Input.GetKeyDown(KeyCode.Alpha0))
                        speak(0, false);
            }
            else
            {
                // Quick comm keys also wait for speechTimer. A match returns from the method, so
                // the rest of this frame's input is skipped.
                if (Time.time > speechTimer)
                    for (int i = 0; i < 10; i++)
                        if (InputMapper.GetKeyDown(commKeyNames[i]))
                        {
                            speak(i, false);
                            return;
                        }
                // Switching weapon or camera requires no deploy animation, no continuous fire and
                // an expired changeWeaponTimer.
                if (!networkPlayerScript.networkCharacter.theCharacterController.isDeployingObject() && !isFiringPrimary && !isFiringSecondary && !(changeWeaponTimer >= Time.time))
                {
                    bool performedAction = false;
                    if (operable == null)
                    {

                        // Each slot key sends the change to the server and starts the local
                        // switch. performedAction makes sure at most one switch happens per frame.
                        if (InputMapper.GetKeyDown("Weapon 1") && weaponIndex != 0)
                        {
                            performedAction = true;
                            NetworkFunctions.network.RPC(GameNetworkCommand.CHANGE_WEAPON, RPCMode.Server, new object[] { ClientScript.serverID, 0 });
                            changeWeapon(0);
                        }

                        if (!performedAction && InputMapper.GetKeyDown("Weapon 2") && weaponIndex != 1)
                        {
                            performedAction = true;
                            NetworkFunctions.network.RPC(GameNetworkCommand.CHANGE_WEAPON, RPCMode.Server, new object[] { ClientScript.serverID, 1 });
                            changeWeapon(1);
                        }

                        if (!performedAction && InputMapper.GetKeyDown("Weapon 3") && weaponIndex != 2)
                        {
                            performedAction = true;
                            NetworkFunctions.network.RPC(GameNetworkCommand.CHANGE_WEAPON, RPCMode.Server, new object[] { ClientScript.serverID, 2 });
                            changeWeapon(2);
                        }

                        // The wheel moves forward with (index + 1) mod 3 and back with (index + 2)
                        // mod 3. For example, from slot 0 going back gives 2, and from slot 2
                        // going forward gives 0. A zoomed, zoomable weapon ignores the wheel here.
                        float changeWeaponInput = InputMapper.GetAxis("Change Weapon");
                        if (!performedAction && changeWeaponInput != 0 && weaponIndex != -1)
                        {
                            WeaponScript gun = weaponSlot[weaponIndex];
                            if (!gun.allowZoom || !isZooming())
                                if (changeWeaponInput > 0)
                                {
                                    performedAction = true;
                                    NetworkFunctions.network.RPC(GameNetworkCommand.CHANGE_WEAPON, RPCMode.Server, new object[] { ClientScript.serverID, (weaponIndex + 1) % 3 });
                                    changeWeapon((weaponIndex + 1) % 3);
                                }
                                else
                                {
                                    performedAction = true;
                                    NetworkFunctions.network.RPC(GameNetworkCommand.CHANGE_WEAPON, RPCMode.Server, new object[] { ClientScript.serverID, (weaponIndex + 2) % 3 });
                                    changeWeapon((weaponIndex + 2) % 3);
                                }
                        }
                    }
                    // Throw uses the currently selected item slot and is blocked while either
                    // weapon is reloading.
                    if (!weaponsControllerScript || !(weaponsControllerScript.isReloadingPrimary() || weaponsControllerScript.isReloadingSecondary()))
                        if (InputMapper.GetKeyDown("Throw"))
                        {
                            performedAction = true;
                            useItem(GameSettingsController.currentSlot);
                        }

                    // Camera wheel input arriving less than 0.05 seconds after the previous input
                    // is discarded, and each input pushes the window forward.
                    float scrollInput = InputMapper.GetAxis("Change Camera");
                    if (scrollInput != 0)
                    {
                        if (Time.time < scrollTimer)
                            scrollInput = 0;
                        scrollTimer = Time.time + 0.05f;
                    }

                    float zoomInput = InputMapper.GetAxis("Sniper Zoom");
                    // A variable scope on a scope-camera gun turns the Sniper Zoom axis into
                    // zoomLevel. Each 0.1 of accumulated axis moves it by 15. For example, -0.2
                    // lowers 60 to 30. The value is clamped to 0 to 100 and applied at once
                    // through updateZoom.
                    if (isIronSight() && weaponsControllerScript.currentGun.scopeCamera && weaponsControllerScript.currentGun.variableScope)
                    {
                        if (Time.time > changeViewTimer)
                            mouseWheelInput += zoomInput;
                        if (mouseWheelInput != 0)
                        {
                            if (Mathf.Abs(mouseWheelInput) >= 0.1f)
                            {
                                zoomLevel += (mouseWheelInput / 0.1f) * 15;
                                if (zoomLevel < 0)
                                    zoomLevel = 0;
                                if (zoomLevel > 100)
                                    zoomLevel = 100;
                                updateZoom();
                                mouseWheelInput = 0;
                                allowScrollWheel = false;
                            }
                        }
                    }
                    else
                        if (scrollInput != 0)
                    {
                        if (Time.time > changeViewTimer)
                        {
                            // On foot in the secondary camera and not zoomed, the wheel flips the
                            // third-person view. Otherwise it switches between camera positions,
                            // which on foot needs shooting allowed and the character grounded.
                            // Either change waits 0.5 seconds before the next one.
                            if (!operable && !zooming && !cameraPrimaryPosition)
                            {
                                if (camera3rdPersonView == 0) camera3rdPersonView = 1;
                                else camera3rdPersonView = 0;
                            }
                            else if (operable || (theCharacter.theAnimationController.allowShooting() && theCharacter.motor.grounded))
                                setCameraTogglePrimarySecondary();
                            changeViewTimer = Time.time + 0.5f;
                            scrollTimer = Time.time + 0.05f;
                        }
                    }

                }
            }
            InventoryItem anItem = null;
            if (!InputMapper.GetKey("Voice Comm"))
            {
                // Item slot keys select slots 19 to 25 and announce the item. A non-throwable item
                // is used right away, and the previous selection is restored so Throw still points
                // at a throwable.
                bool itemSelected = false;
                int lastSlot = GameSettingsController.currentSlot;
                if (InputMapper.GetKeyDown("Item Slot 1"))
                {
                    GameSettingsController.currentSlot = 19;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 2"))
                {
                    GameSettingsController.currentSlot = 20;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 3"))
                {
                    GameSettingsController.currentSlot = 21;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 4"))
                {
                    GameSettingsController.currentSlot = 22;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 5"))
                {
                    GameSettingsController.currentSlot = 23;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 6"))
                {
                    GameSettingsController.currentSlot = 24;
                    itemSelected = true;
                }
                if (InputMapper.GetKeyDown("Item Slot 7"))
                {
                    GameSettingsController.currentSlot = 25;
                    itemSelected = true;
                }
                if (itemSelected)
                {
                    anItem = InventoryController.equipedItems[GameSettingsController.currentSlot];
                    if (anItem != null && InventoryController.equippedItemData[GameSettingsController.currentSlot].count >= 1)
                    {
                        anItem = InventoryController.itemList[anItem.id];
                        ClientScript.theInstance.specialMessage(anItem.title);
                        if (!anItem.isThrowable())
                        {
                            int tmpSlot = GameSettingsController.currentSlot;
                            GameSettingsController.currentSlot = lastSlot;
                            useItem(tmpSlot);
                        }
                    }
                }
            }
            // If the selected slot holds a non-throwable item, the first slot from 19 to 25
            // holding a throwable becomes the selection. An empty selected slot is left unchanged.
            anItem = InventoryController.equipedItems[GameSettingsController.currentSlot];
            //Just checks to see if ANY throwable exist and sets slot to it. Used for ItemSlot throw button.
            if (anItem != null && !anItem.isThrowable())
            {
                for (int i = 19; i <= 25; i++)
                {
                    anItem = InventoryController.equipedItems[i];
                    if (anItem != null && anItem.isThrowable())
                    {
                        GameSettingsController.currentSlot = i;
                        break;
                    }
                }
            }

            if (InputMapper.GetKeyDown("Cycle Camera"))
                if (operable || ((operable || !theCharacter.motor.isFreeFalling()) && (theCharacter.theAnimationController.allowShooting() && theCharacter.motor.grounded)))
                    setCameraTogglePrimarySecondary();
            // Leaving a seat needs the operable's permission, more than 1 second since the
            // player's exitOperableTimer, and more than 1 second since the last shot. Otherwise a
            // yellow message explains why.
            if (InputMapper.GetKeyDown("Perform Action") && operable)
                if (operable.allowExit(this))
                {
                    Player player = ClientScript.players[networkPlayerScript.playerID];
                    if (Time.time - player.exitOperableTimer > 1)
                        if (Time.time - lastFireTime > 1) attemptExit();
                        else GameControllerScript.printMessage(Language.getText("Messages", "Can't exit while attacking!"), Color.yellow);
                    else GameControllerScript.printMessage(Language.getText("Messages", "Can't exit right now!"), Color.yellow);
                }
        }
        // Fire handling runs whenever a weapons controller exists. It records whether a shot went
        // out, so the isFiring flags can track held triggers.
        if (weaponsControllerScript)
        {
            bool performedPrimary = false;
            bool performedSecondary = false;

            bool dontShootGuns = false;
            // When the modifier flag is set and mouse button 0 is released, the flag is cleared
            // and continuous secondary fire is cancelled for this frame.
            if (isModifierClicked && !Input.GetMouseButton(0))
            {
                isModifierClicked = false;

                dontShootGuns = true;
            }

            bool rightShootButtonDown = InputMapper.GetKeyDown("Secondary Fire");
            bool rightShootButton = InputMapper.GetKey("Secondary Fire");

            bool leftShootButtonDown = InputMapper.GetKeyDown("Primary Fire");
            bool leftShootButton = InputMapper.GetKey("Primary Fire");

            //Fire Primary
            if (operable || (theCharacter.theAnimationController.allowShooting() || (weaponSlot[weaponIndex].type == WeaponType.Melee && theCharacter.theAnimationController.allowMeleeWeapons())))
            {
                if (GameControllerScript.allowKeyInput && GameControllerScript.allowMouseInput && GameControllerScript.allowFiring)
                {
                    // Primary fires on a fresh press, or while held on weapons without
                    // triggerShot. For SingleFire guns, holding also needs primaryAmmoCounter
                    // below the magazine size.
                    if ((!weaponsControllerScript.triggerShot && leftShootButton && (!weaponsControllerScript.currentGun || weaponsControllerScript.currentGun.type != WeaponType.SingleFire
                        || weaponsControllerScript.primaryAmmoCounter < weaponsControllerScript.primaryAmmoCount)) || leftShootButtonDown)
                    {
                        // In team games a shot is not taken while the reticle is on a teammate.
                        if (ClientScript.teamCount == 0 || reticleOverTarget == null || !reticleOverTeammate)
                        {
                            // AutomaticGun is reported when a shot is attempted without a fresh
                            // press while the held-fire conditions do not hold, or while the
                            // reticle is on a teammate in a team game.
                            if (((!leftShootButton || weaponsControllerScript.triggerShot || (weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.type == WeaponType.SingleFire
                                && weaponsControllerScript.primaryAmmoCounter >= weaponsControllerScript.primaryAmmoCount)) && !leftShootButtonDown) ||
                                (ClientScript.teamCount != 0 && reticleOverTarget != null && reticleOverTeammate))
                            {
                                kickAntiHack(DataPointType.AutomaticGun);
                            }
                            if (weaponsControllerScript.firePrimaryWeapon(false))
                                performedPrimary = true;
                        }
                    }

                    //Fire Secondary
                    if (!weaponsControllerScript.hasSecondaryWeapons && !weaponsControllerScript.isReloadingPrimary() && rightShootButtonDown && !GameSettingsController.holdAimKey)
                    {
                        if (zooming || !theCharacter.theAnimationController.isAttacking())
                        {
                            if (operable || theCharacter.theAnimationController.allowShooting())
                                StartCoroutine(toggleZoom());
                        }
                    }
                    else if ((!weaponsControllerScript.triggerShotSecondary && rightShootButton && (!weaponsControllerScript.currentGun || weaponsControllerScript.currentGun.type != WeaponType.SingleFire
                        || weaponsControllerScript.secondaryAmmoCounter < weaponsControllerScript.secondaryAmmoCount)) || rightShootButtonDown)
                    {
                        if (ClientScript.teamCount == 0 || reticleOverTarget == null || !reticleOverTeammate)
                            if (weaponsControllerScript.fireSecondaryWeapon(false))
                                performedSecondary = true;
                    }
                }
            }
            // isFiringPrimary becomes true after a successful shot and false on key release or
            // when input is disabled. Weapons with triggerShot never set it. updateGunSpread and
            // weapon switching read these flags.
            if (networkPlayerScript.isMine())
            {
                if (!weaponsControllerScript.triggerShot)
                {
                    if (performedPrimary && !isFiringPrimary)
                        isFiringPrimary = true;
                    if (isFiringPrimary && (InputMapper.GetKeyUp("Primary Fire") || !GameControllerScript.allowKeyInput ||
                        !GameControllerScript.allowMouseInput))
                        isFiringPrimary = false;
                }
                if (!weaponsControllerScript.triggerShotSecondary)
                {
                    if (performedSecondary && !isFiringSecondary)
                        isFiringSecondary = true;
                    if (isFiringSecondary && (InputMapper.GetKeyUp("Secondary Fire") || dontShootGuns || !GameControllerScript.allowKeyInput ||
                        !GameControllerScript.allowMouseInput))
                        isFiringSecondary = false;
                }
            }
        }
    }
    /// <summary>
    /// Starts the operable's exit sequence, which calls exitCallback with a location once it is
    /// allowed to proceed.
    /// </summary>
    public virtual void attemptExit()
    {
        StartCoroutine(operable.exit(this, exitCallback));
    }

    /// <summary>
    /// Works out the exit pose and whether the driver bails, then asks the server to exit. A local
    /// driver settles the vehicle onto the ground using raycasts and moves the operable's transform
    /// to the result. Passengers and remote drivers send the current pose unchanged.
    /// </summary>
    public virtual void exitCallback(Vector3 location)
    {
        if (!operable)
            return;

        RaycastHit hit = new RaycastHit();

        Quaternion exitRotation = new Quaternion();
        Vector3 exitPosition = new Vector3();
        bool driverBail = false;

        PlayerController driver = operable.getDriver();
        if (driver && driver.networkPlayerScript.isMine())
        {
            // First pass: each grounded point casts 3.5 units down from 0.5 above itself. Any miss
            // marks no ground and stops. Ground counts only if at least one hit lies within 2
            // units of its point, and the hits are summed for averaging.
            if (operable.groundedPoints)
            {
                const float MAX_DIST = 3.5f;
                const float MAX_HEIGHT_DIFF = 2.0f;
                Vector3 averageNorms = new Vector3();
                int gPointCount = 0;
                bool hasGround = false;

                int grpCount = operable.groundedPoints.childCount;
                Transform anItem = null;
                for (int i = 0; i < grpCount; i++)
                {
                    anItem = operable.groundedPoints.GetChild(i);
                    gPointCount++;
                    if (Physics.Raycast(anItem.position + Vector3.up * 0.5f, -Vector3.up, out hit, MAX_DIST, GameControllerScript.theInstance.exitVehicleIgnoreMask.value))
                    {
                        exitPosition += hit.point;
                        averageNorms += hit.normal;
                        if (Mathf.Abs(anItem.position.y - hit.point.y) < MAX_HEIGHT_DIFF)
                            hasGround = true;
                    }
                    else
                    {
                        hasGround = false; break;
                    }
                }
                if (hasGround)
                {
                    Vector3 originalPos = operable.transform.position;
                    Quaternion originalRot = operable.transform.rotation;

                    // The vehicle's pitch is zeroed and it is aligned to the averaged ground
                    // normal while keeping its forward. It is then dropped to the mean hit height
                    // before the second pass.
                    Quaternion flatRotation = operable.transform.rotation;
                    Vector3 flatEuler = flatRotation.eulerAngles;
                    flatEuler.x = 0;
                    flatRotation.eulerAngles = flatEuler;
                    operable.transform.rotation = flatRotation;
                    averageNorms /= gPointCount;
                    averageNorms.Normalize();
                    exitRotation = Quaternion.LookRotation(operable.transform.forward, averageNorms);
                    operable.transform.rotation = exitRotation;
                    exitPosition /= gPointCount;
                    Vector3 groundedPosition = operable.transform.position;
                    groundedPosition.y = exitPosition.y;
                    operable.transform.position = groundedPosition;
                    float totalGroundGap = 0;
                    // Second pass: each point casts 3 units along its own down axis. A miss
                    // restores the original pose and sets bail. Otherwise the vehicle is lowered
                    // by the mean gap. For example, gaps of 0.4 and 0.6 lower it by 0.5.
                    for (int i = 0; i < grpCount; i++)
                    {
                        anItem = operable.groundedPoints.GetChild(i);
                        if (!Physics.Raycast(anItem.position + anItem.up * 0.5f, -anItem.up, out hit, 3f, GameControllerScript.theInstance.exitVehicleIgnoreMask.value))
                        {
                            exitPosition = originalPos;
                            exitRotation = originalRot;
                            operable.transform.position = originalPos;
                            operable.transform.rotation = originalRot;
                            driverBail = true;
                            break;
                        }
                        else
                        {
                            totalGroundGap += (anItem.position - hit.point).magnitude;
                        }
                    }
                    if (!driverBail)
                        operable.transform.Translate(0, -(totalGroundGap / gPointCount), 0);

                    exitPosition = operable.transform.position;
                    exitRotation = operable.transform.rotation;
                }
                else
                {
                    exitPosition = operable.transform.position;
                    exitRotation = operable.transform.rotation;
                    driverBail = true;
                }
            }
            else
            {
                // Without grounded points, a single ray from 0.5 above the origin looks 3 units
                // down. If the vehicle hovers more than 0.1 above the hit, it is snapped onto the
                // hit point and tilted to the hit normal.
                if (Physics.Raycast(operable.transform.position + Vector3.up * 0.5f, -Vector3.up, out hit, 3f, GameControllerScript.theInstance.exitVehicleIgnoreMask.value))
                {
                    if ((operable.transform.position - hit.point).y > 0.1f)
                    {
                        LogMgr.Log("Operable Grounded: " + (operable.transform.position - hit.point).y);
                        exitPosition = hit.point;
                        exitRotation = Quaternion.LookRotation(operable.transform.forward, hit.normal);
                        operable.transform.position = exitPosition;
                        operable.transform.rotation = exitRotation;
                    }
                    else
                    {
                        exitPosition = operable.transform.position;
                        exitRotation = operable.transform.rotation;
                    }
                }
                else
                {
                    exitPosition = operable.transform.position;
                    exitRotation = operable.transform.rotation;
                    driverBail = true;
                }
            }

            // A pose that is still valid bails anyway when its up axis is tilted more than
            // bailSteepAngle, or when no ground lies within 5.5 units below.
            if (!driverBail)
            {
                if (Vector3.Angle((exitRotation * Vector3.up), Vector3.up) > operable.bailSteepAngle)
                    driverBail = true;
                else
                    driverBail = !Physics.Raycast(operable.transform.position + Vector3.up * 0.5f, -Vector3.up, 5.5f, GameControllerScript.theInstance.exitVehicleIgnoreMask.value);
            }
            if (driverBail)
                LogMgr.Log("Driver bailed!");
        }
        else
        {
            exitPosition = operable.transform.position;
            exitRotation = operable.transform.rotation;
        }
        // Operable input is suspended while the server processes the exit request, which carries
        // the final pose and the bail flag.
        StartCoroutine(operable.ignoreInput());
        NetworkFunctions.network.RPC(GameNetworkCommand.ATTEMPT_EXIT, RPCMode.Server, new object[] { ClientScript.serverID, location, exitPosition, exitRotation, driverBail });
    }

    /// <summary>
    /// Entering protection is allowed only if it ends no more than 20 seconds from now and the
    /// player spawned within the last 3 seconds (server) or the last 1 second (client).
    /// </summary>
    public virtual bool allowEnterSpawnProtection()
    {
        return spawnProtectionTime <= Time.time + 20 && !(NetworkFunctions.network.isServer ? Time.time > spawnTimer + 3.0f : Time.time > spawnTimer + 1.0f);
    }

    public virtual bool allowExitSpawnProtection()
    {
        return Time.time > spawnTimer + 1.0f;
    }

    /// <summary>
    /// Protection is cut to now + delay only when that is earlier than the current end. Otherwise
    /// it ends at once. For example, with an end at 10 and now at 5, a delay of 2 gives 7, and a
    /// delay of 8 gives 0. A driving player's vehicle also loses invincibility.
    /// </summary>
    public virtual void exitSpawnProtection(float delay)
    {
        if (delay > 0 && Time.time + delay < spawnProtectionTime)
            spawnProtectionTime = Time.time + delay;
        else
            spawnProtectionTime = 0;

        if (operable != null && operable.getDriver() == this)
            operable.isInvincible = false;
    }

    /// <summary>
    /// Recomputes spreadAmount each frame for the local player. Seated, it copies the seat weapon's
    /// spread. On foot, it scales gunSpread by speed, stance and recent fire, takes the maximum
    /// with the previous value, lets it decay back toward gunSpread, and decays recoil.
    /// </summary>
    public virtual void updateGunSpread()
    {
        if (!weaponsControllerScript) return;
        if (operable)
        {
            if (cameraPrimaryPosition) spreadAmount = weaponsControllerScript.primaryGunSpread;
            else spreadAmount = weaponsControllerScript.secondaryGunSpread;
        }
        else
        {
            // Iron sight starts from a base spread of 2 instead of gunSpread.
            float aGunSpread = gunSpread;
            if (isGunSpreadOff())
                aGunSpread = 2;
            if (!operable)
            {
                float speed = networkPlayerScript.networkCharacter.theCharacterController.theAnimationController.velocity.magnitude;
                float multiplier;
                // The weapon's moveSpeed sets the speed thresholds. An empty slot uses 0.6. A
                // deployed parachute counts as a speed of 4 × multiplier.
                if (weaponSlot[weaponIndex] == null) multiplier = 0.6f;
                else multiplier = weaponSlot[weaponIndex].moveSpeed;
                if (networkPlayerScript.networkCharacter.theCharacterController.motor.parachuteDeployed) speed = 4 * multiplier;
                // Crouched, with multiplier 1 and sensitivity 1: a speed of 2 gives × (0.5 + 0.8 ×
                // 1.2) = × 1.46, so 14 becomes 20.44. Above 3 the steeper formula applies, and
                // standing still halves the spread.
                if (networkPlayerScript.networkCharacter.theCharacterController.motor.isCrouch)
                    if (speed > 3 * multiplier && spreadSensitivity > 0.25f)
                        aGunSpread *= 1 + ((speed - 2.5f) * 1.4f) * spreadSensitivity;
                    else if (speed > 0.05f * multiplier)
                        aGunSpread *= 0.5f + (speed / 2.5f) * 1.2f * spreadSensitivity;
                    else
                        aGunSpread *= 0.5f;
                else
                {
                    // Standing, with multiplier 1 and sensitivity 1: a speed of 2.5 gives × 2, so
                    // 14 becomes 28. A speed of 6 gives × (3 + 2) = × 5, so 14 becomes 70. Below
                    // 0.05 × multiplier the spread is unchanged.
                    if (speed > 5 * multiplier && spreadSensitivity > 0.25f)
                        aGunSpread *= 3 + ((speed - 5) * 2) * spreadSensitivity;
                    else if (speed > 0.05f * multiplier)
                        aGunSpread *= 1 + (speed / 5) * 2 * spreadSensitivity;
                }
                // Iron-sight spread is capped at 3 and does not include fire bloom.
                if (isGunSpreadOff())
                {
                    if (aGunSpread > 3)
                        aGunSpread = 3;
                }
                else if (speed > 3.0f)
                {
                    // Fire bloom adds fireSpread, or 1.5 × fireSpread when moving faster than 3,
                    // minus 50 per second since the last shot. For example, fireSpread 10 at 0.1
                    // seconds adds 5, and at 0.2 seconds it adds nothing. Max keeps the result at
                    // least the movement spread.
                    aGunSpread = Mathf.Max(aGunSpread + fireSpread * 1.5f - (Time.time - lastFireTime) / 0.5f * 25, aGunSpread);
                }
                else
                {
                    aGunSpread = Mathf.Max(aGunSpread + fireSpread - (Time.time - lastFireTime) / 0.5f * 25, aGunSpread);
                }
            }
            if (isGunSpreadOff())
                spreadAmount = aGunSpread;
            else
            {
                // The carried spread is capped at 350 and can only rise to the new target. Above
                // gunSpread it shrinks by 75% of itself per second, at least 100 per second. For
                // example, 200 drops at 150 per second.
                if (spreadAmount > 350)
                    spreadAmount = 350;
                spreadAmount = Mathf.Max(aGunSpread, spreadAmount);
                if (spreadAmount > gunSpread)
                {
                    float f = 0.75f * spreadAmount;
                    if (f < 100) f = 100;
                    spreadAmount -= f * Time.deltaTime;
                }
            }

            if (spreadAmount < gunSpread && !isGunSpreadOff())
                spreadAmount = gunSpread;

            // Vertical recoil decays at 50 per second and horizontal recoil moves toward zero at 5
            // per second. Decay pauses only while firing in iron sight.
            if (!isGunSpreadOff() || !isFiringPrimary && !isFiringSecondary)
            {
                recoilV -= 50 * Time.deltaTime;
                if (recoilV < 0)
                    recoilV = 0;

                if (recoilH > 0)
                {
                    recoilH -= 5 * Time.deltaTime;
                    if (recoilH < 0)
                        recoilH = 0;
                }
                else if (recoilH < 0)
                {
                    recoilH += 5 * Time.deltaTime;
                    if (recoilH > 0)
                        recoilH = 0;
                }
            }
            // Outside a scoped zoom the spread never drops below 15, except in iron sight.
            if (!zooming || !weaponsControllerScript.scopeTexture)
                if (!isGunSpreadOff() && spreadAmount < 15)
                    spreadAmount = 15;
        }
    }

    /// <summary>
    /// Each shot adds 0.4 × recoilSensitivity vertically and a random horizontal kick within ±0.25
    /// × recoilSensitivity.
    /// </summary>
    public virtual void addGunRecoil()
    {
        recoilV += 0.4f * recoilSensitivity;

        recoilH += UnityEngine.Random.Range(0.25f, -0.25f) * recoilSensitivity;

    }

    /// <summary>
    /// Applies zoom state. It cancels zoom that the weapon cannot support, works out the scope
    /// magnification, slows running while zoomed, switches the scope render targets, and hides or
    /// shows the first-person model for overlay scopes.
    /// </summary>
    public virtual void updateZoom()
    {
        if (!weaponsControllerScript) return;
        if (operable)
        {
            if (cameraPrimaryPosition) zoomCam(weaponsControllerScript.primaryZoom);
            else zoomCam(weaponsControllerScript.secondaryZoom);
        }
        else
        {
            if (weaponIndex != -1)
            {
                WeaponScript weapon = weaponSlot[weaponIndex];
                if (zooming)
                    if (!weapon.allowZoom || !weaponsControllerScript.currentGun || !weaponsControllerScript.currentGun.ironSight)
                        zooming = false;
                float aZoomFOV = 60;
                float scopeZoom = weapon.zoom;
                if (weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.scopeCamera)
                {
                    // A variable scope interpolates from 60 / minZoom to zoom in zoomSteps steps.
                    // For example, with 5 steps, zoomLevel 60 rounds to step 2 of 4 (t = 0.5).
                    // With minZoom 4 and zoom 5 that gives 15 + 0.5 × (5 - 15) = 10.
                    if (weapon.variableScope)
                        scopeZoom = Mathf.Lerp(60 / weapon.minZoom, scopeZoom, Mathf.Round(zoomLevel / 100 * (weapon.zoomSteps - 1)) / (weapon.zoomSteps - 1));
                    if (weaponsControllerScript.currentGun.scopeEdgeLocator)
                    {
                        // The scope camera's field of view is scaled by how much of the screen the
                        // scope covers. The on-screen radius from aim to edge locator, times 2, is
                        // divided by the screen width. For example, a 240-pixel radius on 1920
                        // gives 0.25.
                        Vector2 posA = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.scopeEdgeLocator.position);
                        Vector2 posB = playerCamera.WorldToScreenPoint(weaponsControllerScript.currentGun.scopeAimLocator.position);
                        aZoomFOV = scopeZoom * ((posA - posB).magnitude * 2 / Screen.width);
                    }
                    else
                        aZoomFOV = scopeZoom * 0.33f;
                }
                // zoomFOV is what LateUpdate passes to zoomCam, and zoomCam leaves the main camera
                // at 50 when a scope camera is in use.
                zoomFOV = scopeZoom;

                if (weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.scopeCamera && weaponsControllerScript.currentGun.scopeCamera.fieldOfView != zoomFOV)
                    weaponsControllerScript.currentGun.scopeCamera.fieldOfView = aZoomFOV;
            }
            // Zooming sends setRunning false and unzooming sends true. DontRequireReceiver lets
            // the character ignore the message if it has no handler.
            if (zooming)
                theCharacter.SendMessage("setRunning", false, SendMessageOptions.DontRequireReceiver);
            else
                theCharacter.SendMessage("setRunning", true, SendMessageOptions.DontRequireReceiver);
            // Only the viewed player in the primary camera drives the scope lens. While zoomed the
            // lens renders at 1024 square. Otherwise it renders at 32 square, darkened, or is
            // turned black with its camera off at quality level 0.
            if (GameControllerScript.thePlayerController == this && getCameraPrimaryPosition() && weaponsControllerScript
                && weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.scopeCamera && weaponsControllerScript.currentGun.scopeMaterial)
                if (zooming)
                {
                    weaponsControllerScript.currentGun.scopeCamera.targetTexture = rtHigh;
                    weaponsControllerScript.currentGun.scopeMaterial.material.mainTexture = rtHigh;
                    weaponsControllerScript.currentGun.scopeMaterial.material.color = new Color(0.75f, 0.75f, 0.75f, 1);
                    weaponsControllerScript.currentGun.scopeCamera.enabled = true;
                }
                else
                {
                    weaponsControllerScript.currentGun.scopeCamera.targetTexture = rtLow;
                    if (QualitySettings.GetQualityLevel() == 0)
                    {
                        weaponsControllerScript.currentGun.scopeMaterial.material.mainTexture = InventoryController.theInstance.blackTexture;
                        weaponsControllerScript.currentGun.scopeMaterial.material.color = Color.black;
                        weaponsControllerScript.currentGun.scopeCamera.enabled = false;
                    }
                    else
                    {
                        weaponsControllerScript.currentGun.scopeMaterial.material.mainTexture = rtLow;
                        weaponsControllerScript.currentGun.scopeMaterial.material.color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                        weaponsControllerScript.currentGun.scopeCamera.enabled = true;
                    }
                }
            // Overlay scopes (scopeTexture) hide the first-person model and weapon while zoomed,
            // and turn on fisheye at Good quality or above. Unzooming restores the model only in
            // the primary camera position.
            if (GameControllerScript.thePlayerController == this && weaponsControllerScript.scopeTexture)
                if (zooming)
                {
                    FirstPersonScript.theInstance.setVisible(false);
                    setCurrentWeaponVisible(false);
                    QualityLevel qLevel = (QualityLevel)QualitySettings.GetQualityLevel();
                    if (qLevel >= QualityLevel.Good && CameraControllerScript.fisheye) CameraControllerScript.fisheye.enabled = true;
                }
                else
                {
                    if (cameraPrimaryPosition)
                        FirstPersonScript.theInstance.setVisible(true);
                    else
                        FirstPersonScript.theInstance.setVisible(false);
                    this.setCurrentWeaponVisible(true);
                    if (CameraControllerScript.fisheye) CameraControllerScript.fisheye.enabled = false;
                }
        }
    }

    /// <summary>
    /// Sets the line renderer's second point to a spot 10 units in front of the screen centre,
    /// converted into the origin's local space.
    /// </summary>
    public virtual void addLaser(Transform origin)
    {
        LineRenderer laser = origin.GetComponent<LineRenderer>();
        if (!laser)
        {
            LogMgr.Log("No LineRenderer Attached");
            return;
        }
        Vector3 laserEnd = origin.InverseTransformPoint(playerCamera.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 10.0f)));
        laser.SetPosition(1, laserEnd);
    }
    /// <summary>
    /// Flips zoom. On foot, from the secondary camera, it first switches to the primary position.
    /// For the viewed player it applies the zoom, then reapplies it every 0.2 seconds for up to 2
    /// seconds while a scope camera is in use, so the locator-based field of view can settle.
    /// </summary>
    public virtual IEnumerator toggleZoom()
    {
        if (!operable && !zooming && !cameraPrimaryPosition)
            setCameraTogglePrimarySecondary();

        zooming = !zooming;
        if (GameControllerScript.thePlayerController == this)
        {
            updateZoom();
            float time = Time.time;
            while (Time.time - time < 2)
            {
                yield return new WaitForSeconds(0.2f);
                if (!operable && weaponsControllerScript.currentGun != null && weaponsControllerScript.currentGun.scopeCamera)
                    updateZoom();
                else
                    break;
            }
        }
    }
    /// <summary>
    /// Shortcut for the non-forced form.
    /// </summary>
    public virtual void setCurrentWeaponVisible(bool visible)
    {
        setCurrentWeaponVisible(visible, false);
    }
    /// <summary>
    /// Hides every weapon's renderers and lights and stops their animations, then shows only the
    /// current slot's weapon. This happens when on foot, visible is true and the weapon is forced,
    /// close enough (lodState under 3) or viewed. The current slot's muzzle flash and gun collider
    /// are always turned off, which needs a valid weaponIndex.
    /// </summary>
    public virtual void setCurrentWeaponVisible(bool visible, bool forced)
    {
        foreach (WeaponScript weapon in weaponSlot)
        {
            if (weapon)
            {
                foreach (Renderer aRenderer in weapon.renderers)
                {
                    if (aRenderer)
                        aRenderer.gameObject.SetActive(false);
                }
                foreach (Light aLight in weapon.lights)
                {
                    if (aLight)
                        aLight.enabled = false;
                }
                if (weapon.gunAnimation)
                    weapon.gunAnimation.Stop();
            }
        }
        if (operable == null)
        {
            if (visible)
                if (forced || theCharacter.lodState < 3 || GameControllerScript.thePlayerController == this)
                {
                    foreach (Renderer aRenderer in weaponSlot[weaponIndex].renderers)
                    {
                        if (aRenderer)
                            aRenderer.gameObject.SetActive(visible);
                    }
                    foreach (Light aLight in weaponSlot[weaponIndex].lights)
                    {
                        if (aLight)
                            aLight.enabled = visible;
                    }
                }
        }
        weaponSlot[weaponIndex].hideMuzzleFlash();
        weaponSlot[weaponIndex].disableGunCollider();
    }
    public virtual int getPrimaryBulletCount()
    {
        return weaponsControllerScript.primaryAmmoCounter;
    }
    public virtual int getSecondaryBulletCount()
    {
        return weaponsControllerScript.secondaryAmmoCounter;
    }
    public virtual int getPrimaryBulletTotalCount()
    {
        return weaponsControllerScript.primaryTotalAmmoCounter;
    }
    public virtual int getSecondaryBulletTotalCount()
    {
        return weaponsControllerScript.secondaryTotalAmmoCounter;
    }
    /// <summary>
    /// Returns true only when the active state actually changes. Showing reactivates the character
    /// as a static model: movement, network sync and animation stay disabled and the weapon stays
    /// hidden, with the HUD object shown only on foot.
    /// </summary>
    public virtual bool setCharacterVisible(bool value)
    {
        if (value && !theCharacter.gameObject.activeInHierarchy)
        {
            RCUtils.SetChildrenActive(theCharacter.transform, true);
            hudObject.gameObject.SetActive(operable == null);
            theCharacter.gameObject.SetActive(true);
            theCharacter.enabled = false;
            theCharacter.motor.enabled = false;
            networkPlayerScript.networkCharacter.enabled = false;
            theCharacter.theAnimationController.enabled = false;
            setCurrentWeaponVisible(false);
            return true;
        }
        else if (!value && theCharacter.gameObject.activeInHierarchy)
        {
            theCharacter.gameObject.SetActive(false);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Plays a voice line. Seated, a temporary 3D audio source with 10 to 150 unit falloff and no
    /// doppler is parented to the operable at the character's position. It is destroyed once the
    /// clip length has passed. Team 1 uses speech2 clip lengths and other teams use speech1.
    /// </summary>
    public virtual IEnumerator OnSpeak(int speechID)
    {
        if (operable)
        {
            GameObject instance = new GameObject();
            AudioSource operableAudioSource = instance.AddComponent<AudioSource>();
            operableAudioSource.dopplerLevel = 0;
            operableAudioSource.minDistance = 10;
            operableAudioSource.maxDistance = 150;
            operableAudioSource.spatialBlend = 1;
            instance.transform.parent = operable.transform;
            instance.transform.position = theCharacter.myTransform.position;
            theCharacter.soundEffectController.speak(speechID, teamID, operableAudioSource);
            if (teamID == 1)
                speechTimer = Time.time + theCharacter.soundEffectController.speech2[speechID].length;
            else
                speechTimer = Time.time + theCharacter.soundEffectController.speech1[speechID].length;
            while (Time.time < speechTimer)
                yield return null;
            Destroy(instance);
        }
        else
            theCharacter.soundEffectController.speak(speechID, teamID);
        yield break;
    }
    /// <summary>
    /// Puts the player into a seat. The server only records the operable and hands driver
    /// protection to it. A client also clears the parachute, saves on-foot ammo, leaves zoom,
    /// retargets the camera, shows or hides the character per seat, and swaps in the seat's weapons
    /// controller.
    /// </summary>
    public virtual void OnOperate(OperableController o, OperableSeat seat)
    {
        o.OnEnter(this, seat);
        if (NetworkFunctions.network.isServer)
        {
            operable = o;
            if (seat.type == SeatType.Driver)
                operable.setInvincible(isInvincible());
            return;
        }

        if (networkPlayerScript.isMine())
            VehicleSpawnGUI.DoReset();
        if (theCharacter.motor.parachuteDeployed && theCharacter.parachute)
        {
            theCharacter.motor.parachuteDeployed = false;
            theCharacter.parachute.deployableObject.destroyObject();
            theCharacter.parachute = null;
        }
        networkPlayerScript.resetLocalBulletCount();
        // Seats always start in the primary camera position.
        if (!cameraPrimaryPosition) setCameraTogglePrimarySecondary();
        // Ammo is copied into the weapon slot before weaponsControllerScript is replaced by the
        // seat's. OnExit(bool) copies it back.
        if (!operable && weaponSlot[weaponIndex] && weaponsControllerScript)
        {
            weaponSlot[weaponIndex].primaryAmmoCounter = weaponsControllerScript.primaryAmmoCounter;
            weaponSlot[weaponIndex].primaryTotalAmmoCounter = weaponsControllerScript.primaryTotalAmmoCounter;
            weaponSlot[weaponIndex].secondaryAmmoCounter = weaponsControllerScript.secondaryAmmoCounter;
            weaponSlot[weaponIndex].secondaryTotalAmmoCounter = weaponsControllerScript.secondaryTotalAmmoCounter;
        }
        if (zooming) StartCoroutine(toggleZoom());
        operable = o;
        theCharacter.SendMessage("setSprint", false, SendMessageOptions.DontRequireReceiver);
        theCharacter.theAnimationController.resetReload();
        if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
        {
            FirstPersonScript.theInstance.setVisible(false);
            GameControllerScript.setView(null);
            GameControllerScript.thePlayerController = this;
            CameraControllerScript.setTarget(operable.operatorTrigger.transform);
        }

        theCharacter.soundEffectController.stopGeneralSoundsImmediate();
        if (seat.characterVisible)
        {
            RCUtils.SetChildrenActive(theCharacter.transform, true);
            theCharacter.gameObject.SetActive(true);
            theCharacter.enabled = false;
            theCharacter.motor.enabled = false;
            networkPlayerScript.networkCharacter.enabled = false;
            theCharacter.theAnimationController.enabled = false;
            hudObject.gameObject.SetActive(false);
            setCurrentWeaponVisible(false);
            theCharacter.updateControllerHeight(theCharacter.motor.isCrouch, networkPlayerScript.isMine());
            theCharacter.IgnoreCulling(false);
        }
        else
        {
            theCharacter.gameObject.SetActive(false);
            theCharacter.IgnoreCulling(true);
            theCharacter.SetCullingVisible(false, true);
        }
        weaponsControllerScript = seat.weapon;
        networkPlayerScript.theWeaponsController = weaponsControllerScript;
        if (weaponsControllerScript) weaponsControllerScript.initialize(this);
        if (!networkPlayerScript.isMine())
            networkPlayerScript.networkCharacter.enabled = false;
        else
        {
            // The local occupant's camera takes the seat's rotation, and the stored yaw and pitch
            // follow, so mouse look starts from there.
            Quaternion copyCameraRotation = seat.transform.rotation;
            CameraControllerScript.theInstance.transform.rotation = copyCameraRotation;
            cameraRotationAngleY = copyCameraRotation.eulerAngles.y;
            cameraRotationAngleX = copyCameraRotation.eulerAngles.x;
        }
        if (NetworkFunctions.network.isClient && networkPlayerScript.isMine())
            ControlPoint.evaluateAll(this);
    }
    /// <summary>
    /// Leaves the seat after the operable accepts the exit. The driver is looked up before
    /// operable.OnExit, which may change seat state. The server gives the vehicle invincibility
    /// only if the driver's protection outlasts the next 6 seconds. Clients then restore on-foot
    /// state.
    /// </summary>
    public virtual void OnExit(Vector3 operablePosition, Quaternion operableRotation, bool driverBail)
    {
        if (!operable) return;
        PlayerController driver = null;
        if (NetworkFunctions.network.isServer && operable.isInvincible)
            driver = operable.getDriver();
        if (!operable.OnExit(this, operablePosition, operableRotation, driverBail)) return;

        if (NetworkFunctions.network.isServer)
        {
            if (driver != null && driver == this)
                operable.setInvincible(isInvincible(Time.time + 6f));
            operable = null;
            return;
        }

        operable = null;
        OnExit(false);
    }
    /// <summary>
    /// Restores the on-foot character. It re-enables movement for the owner or network sync for
    /// others, resets the view, puts back the character's weapons controller and saved ammo,
    /// returns to the primary camera, and resets layers for the owner.
    /// </summary>
    public virtual void OnExit(bool ignoreView)
    {
        theCharacter.setCameraRotaton(CameraControllerScript.theInstance.transform.rotation.eulerAngles.y, 0);
        theCharacter.IgnoreCulling(GameControllerScript.thePlayerController == this);
        theCharacter.SetCullingVisible(true, true);
        networkPlayerScript.resetLocalBulletCount();
        if (zooming) StartCoroutine(toggleZoom());
        theCharacter.gameObject.SetActive(true);
        hudObject.gameObject.SetActive(true);
        theCharacter.OnEnable();
        if (networkPlayerScript.isMine())
        {
            theCharacter.enabled = true;
            theCharacter.motor.enabled = true;
        }
        else
        {
            networkPlayerScript.networkCharacter.enabled = true;
            theCharacter.enabled = false;
            theCharacter.motor.enabled = false;
        }

        theCharacter.theAnimationController.enabled = true;
        if (!ignoreView)
            if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
            {
                GameControllerScript.thePlayerController = null;
                GameControllerScript.setView(this);
            }

        // setView(null) followed by setView(this) rebuilds the view when the camera is in the
        // primary position.
        bool shouldCameraResetView = false;
        if (!ignoreView && getCameraPrimaryPosition())
            if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
            {
                GameControllerScript.setView(null);
                shouldCameraResetView = true;
            }
        if (shouldCameraResetView)
            GameControllerScript.setView(this);

        theCharacter.simpleAppearanceController.updateAppearance();
        setCurrentWeaponVisible(true);
        weaponsControllerScript = theCharacter.weaponsControllerScript;
        networkPlayerScript.theWeaponsController = weaponsControllerScript;
        weaponsControllerScript.initialize(this);
        if (!operable && weaponSlot[weaponIndex] && weaponsControllerScript)
        {
            weaponsControllerScript.primaryAmmoCounter = weaponSlot[weaponIndex].primaryAmmoCounter;
            weaponsControllerScript.primaryTotalAmmoCounter = weaponSlot[weaponIndex].primaryTotalAmmoCounter;
            weaponsControllerScript.secondaryAmmoCounter = weaponSlot[weaponIndex].secondaryAmmoCounter;
            weaponsControllerScript.secondaryTotalAmmoCounter = weaponSlot[weaponIndex].secondaryTotalAmmoCounter;
        }

        if (!cameraPrimaryPosition) setCameraTogglePrimarySecondary();
        if (!networkPlayerScript.isMine())
            networkPlayerScript.networkCharacter.enabled = true;
        else
        {
            // Owner-only layer assignment for the character hierarchy, the knife collider and the
            // run-over collider. The layer numbers are used as given.
            RCUtils.setLayerRecursivelyNotRaycast(theCharacter.transform, 9);
            theCharacter.knifeCollider.layer = 17;
            theCharacter.runOverCollider.gameObject.layer = 0;
        }
        if (NetworkFunctions.network.isClient && networkPlayerScript.isMine())
            ControlPoint.evaluateAll(this);
    }
    /// <summary>
    /// Coroutine that turns the head collider and controller collisions back on 2 seconds after it
    /// starts.
    /// </summary>
    public virtual IEnumerator enableCollision()
    {
        yield return new WaitForSeconds(2);
        theCharacter.headCollider.enabled = true;
        theCharacter.controller.detectCollisions = true;
    }
    public virtual void speak(int speechID)
    {
        speak(speechID, true);
    }
    /// <summary>
    /// Locks out new lines for the clip's length, plays it locally through OnSpeak, and forwards it
    /// to the server. The one-argument form sends it to the team only, while key input passes
    /// false.
    /// </summary>
    public virtual void speak(int speechID, bool teamOnly)
    {

        if (teamID == 1)
            speechTimer = Time.time + theCharacter.soundEffectController.speech2[speechID].length;
        else
            speechTimer = Time.time + theCharacter.soundEffectController.speech1[speechID].length;
        StartCoroutine(OnSpeak(speechID));
        NetworkFunctions.network.RPC(GameNetworkCommand.CHARACTER_SPEAK, RPCMode.Server, new object[] { ClientScript.serverID, speechID, teamOnly });
    }
    public virtual void OnFirePrimary(Transform weaponTip)
    {
        StartCoroutine(theCharacter.OnFirePrimary());
    }
    public virtual void OnFireSecondary(Transform weaponTip)
    {
    }
    /// <summary>
    /// Client-only slot change. It blocks further switches for 0.6 seconds and, in the primary
    /// view, waits 0.25 seconds when the first-person change animation starts before calling
    /// setWeapon.
    /// </summary>
    public virtual IEnumerator equipWeapon(int slot)
    {
        if (NetworkFunctions.network.isServer) yield break;
        changeWeaponTimer = Time.time + 0.6f;
        if (getCameraPrimaryPosition())
            if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
                if (FirstPersonScript.theInstance.changeGun())
                    yield return new WaitForSeconds(0.25f);
        setWeapon(slot);
    }
    public virtual void changeWeapon(int slot)
    {
        StartCoroutine(m_changeWeapon(slot));
    }
    /// <summary>
    /// Same as equipWeapon, but it also leaves zoom first with a 0.25 second pause. When
    /// FirstPersonScript.changeGun returns false, the coroutine stops without calling setWeapon.
    /// </summary>
    IEnumerator m_changeWeapon(int slot)
    {
        if (NetworkFunctions.network.isServer) yield break;
        changeWeaponTimer = Time.time + 0.6f;
        if (getCameraPrimaryPosition())
            if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
            {
                if (zooming)
                {
                    StartCoroutine(toggleZoom());
                    yield return new WaitForSeconds(0.25f);
                }
                if (!FirstPersonScript.theInstance.changeGun())
                    yield break; yield return new WaitForSeconds(0.25f);
            }

        setWeapon(slot);
    }
    /// <summary>
    /// Saves the outgoing slot's ammo, stopping any reload and storing a reloading magazine as its
    /// size plus one. It then leaves zoom, switches index, and rebuilds the view around initWeapon
    /// so the camera picks up the new weapon.
    /// </summary>
    public virtual void setWeapon(int slot)
    {
        if (NetworkFunctions.network.isServer) return;
        if (weaponIndex != -1)
        {
            if (weaponSlot[weaponIndex] && weaponsControllerScript)
            {
                weaponSlot[weaponIndex].primaryAmmoCounter = weaponsControllerScript.primaryAmmoCounter;
                weaponSlot[weaponIndex].primaryTotalAmmoCounter = weaponsControllerScript.primaryTotalAmmoCounter;
                weaponSlot[weaponIndex].secondaryAmmoCounter = weaponsControllerScript.secondaryAmmoCounter;
                weaponSlot[weaponIndex].secondaryTotalAmmoCounter = weaponsControllerScript.secondaryTotalAmmoCounter;
                if (weaponsControllerScript.isReloadingPrimary())
                    weaponSlot[weaponIndex].primaryAmmoCounter = weaponsControllerScript.primaryAmmoCount + 1;
                if (weaponsControllerScript.isReloadingSecondary())
                    weaponSlot[weaponIndex].secondaryAmmoCounter = weaponsControllerScript.secondaryAmmoCount + 1;
                weaponsControllerScript.resetReloadPrimary();
                weaponsControllerScript.resetReloadSecondary();
                weaponSlot[weaponIndex].hideMuzzleFlash();
            }
            isFiringPrimary = false;
            isFiringSecondary = false;
        }
        if (zooming) StartCoroutine(toggleZoom());
        weaponIndex = slot;
        networkPlayerScript.resetLocalBulletCount();
        bool shouldCameraReset = false;
        if (getCameraPrimaryPosition())
            if (GameControllerScript.thePlayerController == this || networkPlayerScript.isMine())
            {
                GameControllerScript.setView(null);
                shouldCameraReset = true;
            }
        theCharacter.initWeapon(weaponSlot[slot]);
        if (shouldCameraReset)
            GameControllerScript.setView(this);
        setCurrentWeaponVisible(true);
    }
    /// <summary>
    /// Zeroes the current magazine counters in both the slot and the controller, leaving totals
    /// untouched.
    /// </summary>
    public virtual void reloadImmediate()
    {
        if (weaponIndex != -1 && weaponSlot[weaponIndex] && weaponsControllerScript)
        {
            weaponSlot[weaponIndex].primaryAmmoCounter = 0;
            weaponSlot[weaponIndex].secondaryAmmoCounter = 0;
            weaponsControllerScript.primaryAmmoCounter = 0;
            weaponsControllerScript.secondaryAmmoCounter = 0;
        }
    }

    /// <summary>
    /// Pushes a chat line to the front. Adding a fifth line drops index 4, the oldest, so at most
    /// four remain.
    /// </summary>
    public virtual void showChat(string msg)
    {
        PlayerMessage m = new PlayerMessage();
        m.timer = Time.time;
        m.message = msg;
        if (playerMessages == null)
            playerMessages = new List<PlayerMessage>();
        playerMessages.Insert(0, m);
        if (playerMessages.Count > 4)
            playerMessages.RemoveAt(4);

        HUDController.ShowPlayerChat(networkPlayerScript.playerID, m.message);
    }

    /// <summary>
    /// Downloads the operable's item, giving up after 120 seconds. It aborts if the player is
    /// already seated when the download finishes, and otherwise asks the server to spawn it at the
    /// given pose.
    /// </summary>
    public virtual IEnumerator spawnOperable(int itemID, Vector3 position, Quaternion rotation)
    {
        ItemScript itemScript = InventoryController.theInstance.masterItemList[itemID];
        InventoryItem item = itemScript.getInventoryItem();
        ClientScript.theInstance.specialMessage(itemScript.title);
        InventoryController.theInstance.downloadItem(item);
        float downloadStartTime = Time.time;
        while (!item.downloadItemCompleted)
        {
            yield return null;
            if (Time.time - downloadStartTime > 120) yield break;
        }

        if (operable) yield break;    //Already inside another vehicle
        string scriptName = itemScript.spawnable.getOperableScriptName();
        NetworkFunctions.network.RPC(GameNetworkCommand.OPERABLE_SPAWN, RPCMode.Server, new object[] { ClientScript.serverID, itemID, scriptName, position, rotation });
    }

    public virtual void useItem(int slot)
    {
        useItem(slot, false);
    }

    /// <summary>
    /// Client-side item use. It checks stock, download and cooldown, then either validates a
    /// deployable against the current state and finds a surface pose, or sends a plain spawnable
    /// straight to the server. Every refusal shows a message and sends nothing.
    /// </summary>
    public virtual void useItem(int slot, bool ignoreDeployZone)
    {
        InventoryItem anItem = InventoryController.equipedItems[slot];
        if (anItem == null || InventoryController.equippedItemData[slot].count < 1)
        {
            ClientScript.theInstance.specialMessage(Language.getText("HUD", "Out of Inventory!"));
            return;
        }
        anItem = InventoryController.itemList[anItem.id];
        float maxRange = anItem.stats_range;

        if (!anItem.downloadItemCompleted)
            ClientScript.theInstance.specialMessage(Language.getText("HUD", "Not ready yet!"));
        else if (Time.time > InventoryController.equippedItemData[slot].coolDownTimer)
        {
            SpawnableObject itemSpawnable = InventoryController.theInstance.masterItemList[anItem.id].spawnable;
            DeployableObject deployableSpawnable = null;
            int targetPlayerID = -1;
            if (itemSpawnable != null && itemSpawnable.GetType() == typeof(DeployableObject))
                deployableSpawnable = (DeployableObject)itemSpawnable;

            if (deployableSpawnable != null)
            {
                if (!deployableSpawnable.allowWhileFalling && theCharacter.motor.isFreeFalling() && operable == null)
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that while falling!"));
                else if (!deployableSpawnable.allowInfantry && operable == null)
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that on foot!"));
                else if (!deployableSpawnable.allowStationaries && operable != null && operable.operableBehavior.GetType() == typeof(StationaryController))
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that in a stationary!"));
                else if (!deployableSpawnable.allowVehicles && operable != null && operable.operableBehavior.GetType() == typeof(VehicleController))
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that in a vehicle!"));
                else if (!deployableSpawnable.allowHelicopters && operable != null && operable.operableBehavior.GetType() == typeof(HelicopterController))
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that in a helicopter!"));
                else if (!deployableSpawnable.allowJets && operable != null && operable.operableBehavior.GetType() == typeof(AircraftController))
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't use that in a jet!"));
                else
                {

                    // Deployables without alwaysDeploy must have targetPoint within stats_range.
                    // The check uses squared distance, so range 20 allows up to 400.
                    if (!deployableSpawnable.alwaysDeploy)
                        if ((targetPoint - theCharacter.transform.position).sqrMagnitude > maxRange * maxRange)
                        {
                            ClientScript.theInstance.specialMessage(Language.getText("HUD", "Target out of range!"));
                            return;
                        }
                    Quaternion deployRotation = new Quaternion();
                    RaycastHit surfaceHit = new RaycastHit();
                    Vector3 deployPoint;

                    // The ray starts at the camera when in the primary position, or for ranged
                    // items without a deploy zone. Otherwise it starts 0.8 units above the feet.
                    if (cameraPrimaryPosition || (maxRange > 1 && !deployableSpawnable.deployZone))
                        deployPoint = playerCamera.transform.position;
                    else
                        deployPoint = theCharacter.transform.position + new Vector3(0, 0.8f, 0);
                    bool validSpot = false;
                    // First the ray looks toward the target. On a miss, the point is moved
                    // maxRange along the aim and a ray looks straight down. If that also misses,
                    // the point is dropped 1000 units.
                    if (maxRange > 0 && Physics.Raycast(deployPoint, (targetPoint - deployPoint), out surfaceHit, maxRange, GameControllerScript.theInstance.deployIgnoreMask.value))
                    {
                        validSpot = true;
                    }
                    else
                    {
                        deployPoint += (targetPoint - deployPoint).normalized * maxRange;
                        if (Physics.Raycast(deployPoint, -Vector3.up, out surfaceHit, Mathf.Infinity, GameControllerScript.theInstance.deployIgnoreMask.value))
                        {
                            validSpot = true;
                        }
                        else
                            deployPoint -= Vector3.up * 1000;
                    }
                    if (validSpot)
                    {
                        // Yaw is the angle from +Z, made negative when the character faces more
                        // toward -X. For example, facing +X gives 90 and facing -X gives -90.
                        // Surfaces whose normal is more than 120° from up mirror it as 180 - yaw.
                        float yaw = Vector3.Angle(Vector3.forward, theCharacter.transform.forward);
                        if (Vector3.Angle(Vector3.right, theCharacter.transform.forward) > Vector3.Angle(-Vector3.right, theCharacter.transform.forward))
                            yaw *= -1;
                        if (Vector3.Angle(Vector3.up, surfaceHit.normal) > 120)
                            yaw = -yaw + 180;

                        // The rotation first tilts up onto the surface normal, then turns by the
                        // yaw about the new up axis.
                        deployRotation = Quaternion.FromToRotation(Vector3.up, surfaceHit.normal);
                        deployRotation *= Quaternion.Euler(0.0f, yaw, 0.0f);
                        deployPoint = surfaceHit.point;
                    }
                    // Surfaces steeper than the deployable's stickyAngle are refused.
                    if (Vector3.Angle(Vector3.up, surfaceHit.normal) > deployableSpawnable.stickyAngle)
                    {
                        ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't deploy that there!"));
                        return;
                    }
                    // Deployables with a deploy zone hand the slot and pose to a new DeployZone
                    // instance, whose coroutine checks collisions. useItem then returns without
                    // sending an RPC.
                    if (!ignoreDeployZone && deployableSpawnable.deployZone)
                    {
                        DeployZone dZone = Instantiate(ClientScript.theInstance.deployZone);
                        StartCoroutine(dZone.checkCollision(this, slot, deployPoint, deployRotation, deployableSpawnable.deployZone));
                    }
                    else
                    {
                        if (deployableSpawnable.consumableBehavior)
                        {
                            if (deployableSpawnable.allowTargetPlayers)
                                targetPlayerID = deployableSpawnable.consumableBehavior.getTargetPlayer(networkPlayerScript.playerID, reticleOverPlayerID);
                            string consumeError = null;
                            if (targetPlayerID == -1)
                                consumeError = deployableSpawnable.consumableBehavior.allowConsume(ClientScript.players[networkPlayerScript.playerID], ClientScript.players[networkPlayerScript.playerID]);
                            else
                                consumeError = deployableSpawnable.consumableBehavior.allowConsume(ClientScript.players[networkPlayerScript.playerID], ClientScript.players[targetPlayerID]);
                            // An empty string means the consumable allows use. A single space
                            // means refusal without a message. Any other text is shown as the
                            // reason.
                            if (consumeError != string.Empty)
                            {
                                if (consumeError != " ") ClientScript.theInstance.specialMessage(consumeError);
                                return;
                            }
                        }

                        // Cooldown starts locally before the server confirms, so repeated presses
                        // are rejected until stats_reload seconds pass.
                        InventoryController.equippedItemData[slot].coolDownTimer = Time.time + anItem.stats_reload;
                        NetworkFunctions.network.RPC(GameNetworkCommand.UTILITY_ITEM_USE, RPCMode.Server, new object[] { ClientScript.serverID, slot, itemSpawnable.maxHealth, deployPoint, deployRotation, itemSpawnable.getOperableScriptName(), deployableSpawnable.consumableScriptName, deployableSpawnable.createInstanceOnServer, targetPlayerID });
                    }

                }
            }
            else if (itemSpawnable != null)
            {
                // Non-deployable spawnables cannot be used while seated and must be in range. They
                // are sent with a zero pose and server instancing.
                if (operable)
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't deploy that in a vehicle!"));
                else if ((targetPoint - theCharacter.transform.position).sqrMagnitude > maxRange * maxRange)
                    ClientScript.theInstance.specialMessage(Language.getText("HUD", "Target out of range!"));
                else
                {
                    InventoryController.equippedItemData[slot].coolDownTimer = Time.time + anItem.stats_reload;
                    ClientScript.theInstance.specialMessage(anItem.title);
                    NetworkFunctions.network.RPC(GameNetworkCommand.UTILITY_ITEM_USE, RPCMode.Server, new object[] { ClientScript.serverID, slot, itemSpawnable.maxHealth, Vector3.zero, Quaternion.identity, itemSpawnable.getOperableScriptName(), itemSpawnable.consumableScriptName, true, targetPlayerID });
                }
            }
        }
        else
            ClientScript.theInstance.specialMessage(Language.getText("HUD", "Not ready yet!"));
    }
    /// <summary>
    /// Creates a deployed item on this client. It finishes any previous item still held in a hand,
    /// then instantiates the new one at the target or in the hand. It registers networked ones in
    /// ClientScript.dynamicObjects and starts their deploy animation, consumption or network wake.
    /// </summary>
    public virtual void deployObject(int networkID, int itemID, int health, Vector3 targetPoint, Quaternion targetRotation, int targetPlayerID)
    {
        if (isZooming())
            StartCoroutine(toggleZoom());

        DeployableObject deployable = null;

        if (lastDeployedObject)
            if (lastDeployedObject.transform.parent == FirstPersonScript.theInstance.rightGun || lastDeployedObject.transform.parent == theCharacter.rightGun)
                if (lastDeployedObject.GetType() == typeof(DeployableObject))
                {
                    deployable = (DeployableObject)(lastDeployedObject);
                    deployable.deploy();
                }
                else
                    Destroy(lastDeployedObject.gameObject);
        ItemScript itemData = InventoryController.theInstance.masterItemList[itemID];
        SpawnableObject spawnable = null;
        // The generic spawnable is placed straight at the target pose. Other items start in the
        // first-person or third-person right hand, depending on which view is current.
        if (itemData.spawnable == InventoryController.theInstance.genericSpawnable)
            spawnable = Instantiate(itemData.spawnable, targetPoint, targetRotation);
        else
        {
            spawnable = Instantiate(itemData.spawnable, theCharacter.rightGun.position, theCharacter.rightGun.rotation);
            if (theCharacter.theAnimationController.isCurrentView)
                spawnable.transform.parent = FirstPersonScript.theInstance.rightGun;
            else
                spawnable.transform.parent = theCharacter.rightGun;
            spawnable.transform.localPosition = Vector3.zero;
            spawnable.transform.localRotation = Quaternion.identity;
        }

        spawnable.id = networkID;
        // Items used on another player are owned by that player, and otherwise by this one.
        if (targetPlayerID != -1)
            spawnable.ownerID = targetPlayerID;
        else
            spawnable.ownerID = networkPlayerScript.playerID;
        spawnable.itemID = itemID;
        spawnable.state = 0;
        spawnable.health = health;
        spawnable.timeAlive = (int)Time.time;

        lastDeployedObject = spawnable;

        InventoryController.theInstance.downloadItem(itemData.getInventoryItem());

        if (networkID != -1)
        {
            DynamicObject aDyn = new DynamicObject();
            aDyn.id = networkID;
            aDyn.owner = spawnable.ownerID;
            if (itemID > -1) aDyn.item = InventoryController.itemList[itemID];
            aDyn.health = health;
            aDyn.spawnable = spawnable;
            ClientScript.dynamicObjects[networkID] = aDyn;
        }
        GameSettingsController.updateObjectQuality(spawnable.gameObject);

        LogMgr.Log("deployNewObject: " + networkID);
        if (itemData.spawnable == InventoryController.theInstance.genericSpawnable || itemData.spawnable == InventoryController.theInstance.genericObjective)
            SpawnableObject.addSpawnable(spawnable);
        else if (spawnable.GetType() == typeof(DeployableObject))
        {
            deployable = (DeployableObject)(spawnable);
            // Without a deploy animation, or when the object is inactive, it is detached and moved
            // to the target pose immediately.
            if (!deployable.deployAnimation || !deployable.gameObject.activeInHierarchy)
            {
                deployable.transform.parent = null;
                deployable.transform.position = targetPoint;
                deployable.transform.rotation = targetRotation;
            }
            deployable.init(targetPoint, targetRotation);
            if (spawnable.consumableBehavior)
            {
                deployable.OnNetworkAwake(true);
                spawnable.consumableBehavior.OnNetworkAwake(true);
                if (targetPlayerID == -1)
                    spawnable.consumableBehavior.OnConsume(spawnable.id, ClientScript.players[networkPlayerScript.playerID], null);
                else
                    spawnable.consumableBehavior.OnConsume(spawnable.id, ClientScript.players[networkPlayerScript.playerID], ClientScript.players[targetPlayerID]);
                if (spawnable.consumableBehavior.autoDestruct)
                    Destroy(spawnable.gameObject);
            }
            else
                spawnable.SendMessage("OnNetworkAwake", true, SendMessageOptions.DontRequireReceiver);
            bool usingOthersDeployAnimation = false;
            // The deployOther_ animation plays only when the item targets a different player and
            // has such an animation. Otherwise the deploy_ animation named after the object is
            // played.
            if (deployable.deployOtherAnimation && targetPlayerID != -1 && networkPlayerScript.playerID != targetPlayerID)
                usingOthersDeployAnimation = true;
            if (deployable.deployAnimation)
            {
                deployable.setFPSmode(GameControllerScript.thePlayerController == this && getCameraPrimaryPosition());
                if (usingOthersDeployAnimation)
                    theCharacter.theAnimationController.playDeployAnimation(this, deployable, "deployOther_" + itemData.objectName, true);
                else
                    theCharacter.theAnimationController.playDeployAnimation(this, deployable, "deploy_" + itemData.objectName, false);
            }
            else
                deployable.deploy();
        }
        else if (spawnable.consumableBehavior)
        {
            spawnable.OnNetworkAwake();
            spawnable.consumableBehavior.OnNetworkAwake(true);
            if (targetPlayerID == -1)
                spawnable.consumableBehavior.OnConsume(spawnable.id, ClientScript.players[networkPlayerScript.playerID], null);
            else
                spawnable.consumableBehavior.OnConsume(spawnable.id, ClientScript.players[networkPlayerScript.playerID], ClientScript.players[targetPlayerID]);
            if (spawnable.consumableBehavior.autoDestruct)
                Destroy(spawnable.gameObject);
        }
        else
            spawnable.SendMessage("OnNetworkAwake", true, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unwraps angles before comparing. For example, with min 300 and max 30, max becomes 390. An a
    /// of 10 becomes 370, which is inside. An a of 200 becomes 560, which is outside.
    /// </summary>
    public virtual bool isBetweenAngle(float a, float min, float max)
    {
        while (max < min) max += 360;
        while (a > max) a -= 360;
        while (a < min) a += 360;
        return a <= max;
    }
    /// <summary>
    /// Switches between primary and secondary camera positions, leaving zoom first. On foot the
    /// view is torn down and rebuilt and the current weapon is re-initialised. The owner's
    /// controller height is updated and camera shake stops.
    /// </summary>
    public virtual void setCameraTogglePrimarySecondary()
    {
        if (zooming) StartCoroutine(toggleZoom());
        cameraPrimaryPosition = !cameraPrimaryPosition;
        if (!operable)
        {
            theCharacter.removeView();
            GameControllerScript.setView(this);
            setWeapon(weaponIndex);
        }
        else
            GameControllerScript.setView(this);
        if (networkPlayerScript.isMine())
            theCharacter.updateControllerHeight(theCharacter.motor.isCrouch, true);
        CameraControllerScript.stopShake(0.5f);
    }
    /// <summary>
    /// Eases toward a field of view with a Lerp factor of Time.deltaTime × 3. For example, at 60
    /// fps going from 60 to 40 moves 1 degree in the first frame. With a scope camera, fieldOfView
    /// tracks the scope target while the main camera eases toward 50.
    /// </summary>
    public virtual void zoomCam(float aFOV)
    {
        float zoomFOV = 0;
        if (isIronSight() && weaponsControllerScript.currentGun.scopeCamera)
        {
            fieldOfView = Mathf.Lerp(fieldOfView, aFOV, Time.deltaTime * 3);
            FOV = 50;
            zoomFOV = Mathf.Lerp(playerCamera.fieldOfView, FOV, Time.deltaTime * 3);
        }
        else
        {
            fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, aFOV, Time.deltaTime * 3);
            zoomFOV = fieldOfView;
            FOV = aFOV;
        }
        // Iron sight uses a 0.02 near clip plane. Otherwise it returns to 0.05 once the field of
        // view is within 0.15 of its target.
        if (Mathf.Abs(playerCamera.fieldOfView - zoomFOV) > 0.5f)
        {
            if (isIronSight())
                playerCamera.nearClipPlane = 0.02f;
        }
        else
        {
            if (isIronSight())
                playerCamera.nearClipPlane = 0.02f;
            else
                if (Mathf.Abs(playerCamera.fieldOfView - zoomFOV) < 0.15f)
                playerCamera.nearClipPlane = 0.05f;
        }

        // A viewed, non-local player zoomed on foot never drops the shared camera below 50.
        if (GameControllerScript.thePlayerController == this && operable == null && zooming && !networkPlayerScript.isMine() && zoomFOV < 50)
            zoomFOV = 50;
        if (playerCamera.fieldOfView != zoomFOV)
            playerCamera.fieldOfView = zoomFOV;
    }

    /// <summary>
    /// Filters a hit on this player on the client and reports it to the server. It handles map
    /// rules, self-hits in operables, friendly fire, melee range, burning effects, spawn
    /// protection, accuracy stats and zone and boost multipliers.
    /// </summary>
    public virtual void applyPlayerDamage(int aDamage, string hitZone, int attackerID, int method)
    {
        // Hits are dropped, with only a log line, while this player's id, the client's id or the
        // client's team is still unset.
        if (networkPlayerScript.playerID == -1 || ClientScript.playerID == -1 || (ClientScript.teamCount > 0 && ClientScript.teamID == -1))
        {
            LogMgr.LogWarning("Knife Glitch!");
        }
        else
        {
            //BaseCamp
            if (hitZone != "KillZone" && ClientScript.mapID == 14) return;
            // Self-damage while seated is ignored unless the method is 2, 3, 4, 9 or 10.
            if (attackerID == networkPlayerScript.playerID && hitZone != "KillZone" && operable && (method != 2 && method != 3 && method != 4 && method != 9 && method != 10))
                return;
            Player attacker = ClientScript.players[attackerID];
            // In team games, same-team damage from another player is ignored.
            if (hitZone != "KillZone" && ClientScript.teamCount != 0 && attacker.teamID == teamID && attackerID != networkPlayerScript.playerID) return;
            if (method == 8 && attacker.networkPlayerController)
            {
                Vector3 attackerPos = attacker.networkPlayerController.theCharacterTransform.position;
                Vector3 myPos = theCharacter.myTransform.position;
                attackerPos.y = 0; myPos.y = 0;
                // Method 8 hits are checked against the shooter's weapon range plus 5 on the
                // horizontal plane. For example, range 2 allows 7 units, compared as squared
                // distance 49.
                if (((attackerPos - myPos).sqrMagnitude > Mathf.Pow(attacker.networkPlayerController.thePlayerController.weaponsControllerScript.currentGun.primaryRange + 5, 2)))
                {
                    kickAntiHack(DataPointType.KnifeRange);
                    return;
                }
            }
            if (method == 10)
            {
                if (theCharacter.burningParticles)
                    theCharacter.burningParticles.Emit(10);
                if (theCharacter.soundEffectController.burningSounds.Length > 0)
                    theCharacter.soundEffectController.audioSource.PlayOneShot(theCharacter.soundEffectController.burningSounds[Random.Range(0, theCharacter.soundEffectController.burningSounds.Length)]);
            }
            // Under spawn protection, damage from anyone else is dropped. Non-owners see a
            // message.
            if (isInvincible() && hitZone != "KillZone" && attackerID != networkPlayerScript.playerID)
            {
                if (!networkPlayerScript.isMine())
                    GameControllerScript.printMessage(Language.getText("HUD", "Spawn Protection: Can't damage target!"), Color.yellow);
            }
            else
            {
                // Hits by the local player on someone else with methods 0, 5, 6, 7 or 11 increment
                // shotsHit, at most once per 0.02 seconds across all targets.
                if (attackerID == ClientScript.playerID && attackerID != networkPlayerScript.playerID)
                    if (method == 0 || method == 5 || method == 6 || method == 7 || method == 11)
                    {
                        if (Time.time - lastHitTime > 0.02f)
                        {
                            lastHitTime = Time.time;
                            ClientScript.matchStats.shotsHit++;
                        }
                    }

                if (networkPlayerScript.spawnIndex >= 0 && networkPlayerScript.spawnLocation == GameControllerScript.nullPosition)
                {
                    Transform aTransform = SpawnPoint.getSpawnPoint(networkPlayerScript.spawnIndex, teamID);
                    if (aTransform) networkPlayerScript.spawnLocation = aTransform.position;
                }

                // Zone scaling: for 100 damage, Collision_1 gives 50, Collision_2 gives 75, and
                // Collision_9 gives 300, with the method changed to 7 unless it was 8.
                if (hitZone == "Collision_1")
                    aDamage = (int)(aDamage * 0.5f);
                else if (hitZone == "Collision_2")
                    aDamage = (int)(aDamage * 0.75f);
                else if (hitZone == "Collision_9")
                {
                    aDamage *= 3;
                    if (method != 8) method = 7;
                }
                // The shooter's gunStength multiplies the damage and this player's armorStength
                // divides it. For example, 40 × 1.3 / 1.5 truncates to 34. Damage never goes below
                // 1.
                if (attacker.networkPlayerController) aDamage = (int)(aDamage * attacker.networkPlayerController.thePlayerController.gunStength / armorStength);
                if (aDamage < 1) aDamage = 1;
                if (attackerID == ClientScript.playerID && attackerID != networkPlayerScript.playerID && GameControllerScript.thePlayerController)
                    if (method != -2 || method == 3 || method == 4 || method == 5)
                        GameControllerScript.thePlayerController.hitMarkerTime = Time.time;

                // Legacy connections use MODIFY_PLAYER_HEALTH. Other connections send the same
                // payload with PLAYER_HEALTH.
                if (object.Equals(NetworkFunctions.network.ConnectionType, typeof(LegacyNetworkConnection)))
                    NetworkFunctions.network.RPC(GameNetworkCommand.MODIFY_PLAYER_HEALTH, RPCMode.Server, new object[] { aDamage, ClientScript.sessionID, networkPlayerScript.playerID, attackerID, method });
                else
                    NetworkFunctions.network.RPC(GameNetworkCommand.PLAYER_HEALTH, RPCMode.Server, new object[] { aDamage, ClientScript.sessionID, networkPlayerScript.playerID, attackerID, method });
            }
        }
    }

    public virtual Camera getPlayerCamera()
    {
        return playerCamera;
    }
    public virtual Transform getPlayerTransform()
    {
        return theCharacter.transform;
    }
    public virtual WeaponsController getWeaponsController()
    {
        return weaponsControllerScript;
    }
    public virtual WeaponScript getWeapon()
    {
        return weaponSlot[weaponIndex];
    }
    public virtual NetworkPlayerScript getNetworkPlayer()
    {
        return networkPlayerScript;
    }
    public virtual bool isZooming()
    {
        return zooming;
    }
    /// <summary>
    /// Reports sprinting from the motor, gated by the camera-location condition also used for
    /// drawing the reticle.
    /// </summary>
    public virtual bool isSprinting()
    {
        return !(Mathf.Abs(theCharacter.camLocationSprint.x) < 0 && !getCameraPrimaryPosition()) && theCharacter.motor.isSprinting;
    }
    /// <summary>
    /// Iron sight means zoomed in the primary camera position on a gun that has an ironSight and no
    /// overlay scope texture. isGunSpreadOff uses the same test.
    /// </summary>
    public virtual bool isIronSight()
    {
        return zooming && cameraPrimaryPosition && !weaponsControllerScript.scopeTexture && weaponsControllerScript.currentGun != null && weaponsControllerScript.currentGun.ironSight != null;
    }
    public virtual bool isGunSpreadOff()
    {
        return isIronSight();
    }
    public virtual bool isInvincible()
    {
        return Time.time < spawnProtectionTime;
    }
    /// <summary>
    /// Tells whether protection will still be active at the given time. OnExit uses it with now +
    /// 6.
    /// </summary>
    public virtual bool isInvincible(float time)
    {
        return time < spawnProtectionTime;
    }
    public virtual void setInvincible(float timeRemaining)
    {
        spawnProtectionTime = Time.time + timeRemaining;
    }
    public virtual float getInvincibleTimeRemaining()
    {
        return (Time.time < spawnProtectionTime) ? spawnProtectionTime - Time.time : 0;
    }
    /// <summary>
    /// Only the owning client reports the primary position. Remote instances always report false.
    /// </summary>
    public virtual bool getCameraPrimaryPosition()
    {
        return cameraPrimaryPosition && networkPlayerScript.isMine();
    }
    /// <summary>
    /// Stores the yaw and returns 0.
    /// </summary>
    public virtual float setCameraRotationY(float rotationAngleY)
    {
        cameraRotationAngleY = rotationAngleY;
        return 0;
    }
    public virtual float setCameraRotationX(float rotationAngleX)
    {
        cameraRotationAngleX = rotationAngleX;
        return 0;
    }

    public virtual float getCameraRotationY()
    {
        return this.cameraRotationAngleY;
    }
    public virtual float getCameraRotationX()
    {
        return this.cameraRotationAngleX;
    }
    public virtual Vector2 getReticlePosition()
    {
        return new Vector2(Screen.width * 0.5f, reticleVerticalPosition);
    }
    /// <summary>
    /// For weapon-aligned seats, projects a point along the weapon tip, at currentTargetZ and at
    /// least 10 units, and returns it with y flipped to top-origin. Other seats, or points behind
    /// the camera, fall back to the horizontal centre at reticleVerticalPosition.
    /// </summary>
    public virtual Vector2 getReticlePosition(OperableSeat seat)
    {
        if (!operable || !seat || !seat.useWeaponAlignedReticle || !seat.weapon)
            return new Vector2(Screen.width * 0.5f, reticleVerticalPosition);

        Vector3 position = new Vector3();
        Camera aCamera = getPlayerCamera();
        Transform cameraTransform = aCamera.transform;
        Vector3 endPosition = seat.weapon.primaryWeaponTip.TransformPoint(new Vector3(0, 0, Mathf.Max(10, operable.currentTargetZ)));
        position = aCamera.WorldToScreenPoint(endPosition);
        return cameraTransform.InverseTransformPoint(endPosition).z > 0 ? new Vector2(position.x, Screen.height - position.y) : new Vector2(Screen.width * 0.5f, reticleVerticalPosition);
    }
    public virtual void setCameraPrimarySecondaryPosition(bool mode)
    {
        cameraPrimaryPosition = mode;
    }
    public virtual void setPlayerName(string aName)
    {
        playerName = aName;
        gameObject.name = aName;
    }
    public virtual void setClanName(string aName)
    {
        clanName = aName;
        ClientScript.updateInGamePlayers();
    }
    public virtual void setPlayerCamera(Camera aCamera)
    {
        playerCamera = aCamera;
    }
    public virtual Transform getPlayerOrOperableTransform()
    {
        return operable ? operable.transform : theCharacter.transform;
    }
    /// <summary>
    /// Spawns the pooled character at the previous character's pose. On first spawn it uses this
    /// transform turned 180° about y. It then initialises the character, enables the component and
    /// attaches a HUD object, creating one when the character has none.
    /// </summary>
    public virtual void instantiateCharacter(int typeID)
    {
        LogMgr.Log("=====================");
        LogMgr.Log("SETTING PLAYER TYPE TO ID " + typeID);
        Vector3 spawnPosition = new Vector3();
        Quaternion spawnRotation = new Quaternion();
        if (theCharacter != null)
        {
            spawnPosition = theCharacter.transform.position;
            spawnRotation = theCharacter.transform.rotation;
            theCharacter = null;
        }
        else
        {
            spawnPosition = transform.position;
            spawnRotation = transform.rotation;

            Vector3 anEuler = spawnRotation.eulerAngles;
            anEuler.y += 180;
            spawnRotation.eulerAngles = anEuler;
        }
        currentTypeID = typeID;
        theCharacter = DynamicObjectPooler.SpawnPlayer(spawnPosition, spawnRotation).GetComponent<CharacterControllerScript>();
        theCharacter.transform.parent = transform;
        theCharacter.initialize(this);
        secondaryCameraPosition = findChild("SecondaryCameraPosition", theCharacter.transform);
        enabled = true;
        // The camera yaw starts 180° from the character's yaw, with pitch 0.
        cameraRotationAngleY = theCharacter.transform.eulerAngles.y + 180;
        cameraRotationAngleX = 0;

        hudObject = theCharacter.GetComponent<HUDObject>();
        if (hudObject != null)
            hudObject.SetAsPlayer(networkPlayerScript);
        else
        {
            hudObject = Instantiate(HUDController.instance.hudObjectPrefab).GetComponent<HUDObject>();
            hudObject.transform.parent = theCharacter.transform;
            hudObject.transform.localPosition = Vector3.zero;
            hudObject.SetAsPlayer(networkPlayerScript);
        }

        hudObject.heightInMinimap = 0.3f;
        GameSettingsController.updateObjectQuality(theCharacter.gameObject);
    }

    /// <summary>
    /// On foot, the camera is delegated to the character, with the reticle held at mid-screen.
    /// Seated, mouse look is scaled by fieldOfView / 60, so at fov 30 turning is half as fast. Yaw
    /// gets 6× sensitivity and pitch gets 7.5×, with pitch clamped to ±90°.
    /// </summary>
    public virtual void updateCamera()
    {
        if (!operable)
        {
            reticleVerticalPosition = Screen.height / 2;
            theCharacter.updateCamera();
            if (CameraControllerScript.isRocketCam())
                CameraControllerScript.updateRocketCam();
        }
        else
        {
            float aX = 0;
            if (GameControllerScript.allowMouseInput)
            {
                aX = InputMapper.GetAxis("AimH") * GameSettingsController.mouseSensitivity * (6 * (fieldOfView / 60));
                if (CameraControllerScript.isRocketCam())
                    aX *= 0.2f;
                else if (networkPlayerScript.networkCharacter.theCharacterController.motor.parachuteDeployed)
                    aX *= 0.3f;
                else
                    if (CameraControllerScript.isRocketCam())
                    aX *= 0.3f;
            }
            cameraRotationAngleY += aX;
            if (GameControllerScript.allowMouseInput)
            {
                float aY = InputMapper.GetAxis("AimV") * GameSettingsController.mouseSensitivity * (7.5f * (fieldOfView / 60));
                if (CameraControllerScript.isRocketCam())
                    aY *= 0.2f;
                if (GameSettingsController.inverseLook)
                    aY = -aY;
                cameraRotationAngleX -= aY;
                if (cameraRotationAngleX > 90)
                    cameraRotationAngleX = 90;
                else if (cameraRotationAngleX < -90)
                    cameraRotationAngleX = -90;
            }
            if (!networkPlayerScript.isMine() && !operable && theCharacter.transform)
                FirstPersonScript.theInstance.updateAnimation(theCharacter.transform, CameraControllerScript.theInstance.transform);
        }
    }
    /// <summary>
    /// Casts the aim ray and updates targetPoint, endPoint, lookPoint and the static reticle-target
    /// fields. With useGunSpread, the ray is offset by a random point inside the current spread
    /// circle.
    /// </summary>
    public virtual void updateGunReticle(bool useGunSpread)
    {
        float spreadX = 0;
        float spreadY = 0;
        if (useGunSpread)
        {
            float bulletSpread = spreadAmount * 60f / fieldOfView * (Screen.height / 500f);
            Vector2 newReticle = new Vector2(-1000, -1000);
            // Rejection sampling: the start value (-1000, -1000) forces at least one draw, and
            // pairs outside the spread radius are redrawn. The radius uses the same scale as
            // drawReticle.
            while (newReticle.sqrMagnitude > bulletSpread * bulletSpread)
            {
                newReticle.x = Random.Range(-bulletSpread, bulletSpread + 1);
                newReticle.y = Random.Range(-bulletSpread, bulletSpread + 1);
            }
            spreadX = newReticle.x;
            spreadY = newReticle.y;
        }
        // Target fields are cleared on every call, so they reflect only the current frame's ray.
        reticleOverTarget = null;
        reticleOverTeammate = false;
        reticleOverPlayerID = -1;
        Ray aRay = new Ray();
        Vector3 point = new Vector3();
        point.y = reticleVerticalPosition;
        Camera cameraToUse = playerCamera;
        // A scope camera aims through its own centre, without spread.
        if (isIronSight() && weaponsControllerScript.currentGun.scopeCamera)
        {
            cameraToUse = weaponsControllerScript.currentGun.scopeCamera;
            point.y = cameraToUse.pixelHeight * 0.5f;
            spreadX = 0;
            spreadY = 0;
        }
        point.x = cameraToUse.pixelWidth * 0.5f;
        if (operable)
        {
            OperableSeat seat = operable.getPlayerSeat(this);
            // Weapon-aligned seats aim along the weapon tip. Other seats aim through the reticle
            // without spread.
            if (seat && seat.useWeaponAlignedReticle && seat.weapon)
                aRay = new Ray(seat.weapon.primaryWeaponTip.position, seat.weapon.primaryWeaponTip.forward);
            else
            {
                spreadX = 0;
                spreadY = 0;
                aRay = cameraToUse.ViewportPointToRay(new Vector3((point.x + spreadX) / cameraToUse.pixelWidth, (point.y + spreadY) / cameraToUse.pixelHeight, 0));
            }
        }
        else
        {
            // In iron sight without a scope camera, the ray goes through the projected aim locator
            // or sight tip. Guns with centerIronSightHit keep the screen point once the character
            // reports iron sight ready.
            if (!(isIronSight() && weaponsControllerScript.currentGun.scopeCamera) && isGunSpreadOff())
                if (!weaponsControllerScript.currentGun.centerIronSightHit || !networkPlayerScript.networkCharacter.theCharacterController.isIronSightReady())
                {
                    if (weaponsControllerScript.currentGun.scopeAimLocator)
                        point = cameraToUse.WorldToScreenPoint(weaponsControllerScript.currentGun.scopeAimLocator.position);
                    else
                        point = cameraToUse.WorldToScreenPoint(weaponsControllerScript.currentGun.ironSightTip.position);
                }
            aRay = cameraToUse.ViewportPointToRay(new Vector3((point.x + spreadX) / cameraToUse.pixelWidth, (point.y + spreadY) / cameraToUse.pixelHeight, 0));
        }

        endPoint = aRay.GetPoint(maxRange);
        RaycastHit hitRay = new RaycastHit();
        if (Physics.Raycast(aRay, out hitRay, maxRange, GameControllerScript.theInstance.targetPointIgnoreMask.value))
        {
            // A hit closer to the camera than the player or vehicle, for example a wall between a
            // third-person camera and the character, is ignored, and the far end of the ray
            // becomes the target.
            float aDistance = playerCamera.transform.InverseTransformPoint(hitRay.point).z;
            if (aDistance < playerCamera.transform.InverseTransformPoint(getPlayerOrOperableTransform().position).z)
            {
                setTargetPoint(endPoint);
                reticleTarget = 0;
            }
            else
            {

                Vector3 aimPoint = hitRay.point - aRay.origin;
                lastRange = hitRay.distance;
                // Targets closer than 7 units are pushed out to 7 along the ray. For example, a
                // hit at 3 units gives a target 7 units from the origin.
                if (aimPoint.sqrMagnitude < 7 * 7)
                {
                    aimPoint = aimPoint.normalized * 7;
                    lastRange = 7;
                }
                aimPoint = aRay.origin + aimPoint;
                setTargetPoint(aimPoint);
                Transform hitRoot = hitRay.transform.root;
                // Players count as targets only within fog distance + 25 units and never include
                // this player. Same-team players mark reticleOverTeammate, while others turn the
                // gun's reticle material red.
                if (aDistance < LevelSettingsScript.theFogDistance + 25 && hitRoot.CompareTag("Player") && hitRoot != gameObject.transform)
                {
                    reticleOverTarget = hitRoot;
                    PlayerController target = reticleOverTarget.GetComponent<PlayerController>();
                    if (target != null)
                    {
                        if (ClientScript.teamCount != 0 && target.teamID == teamID)
                        {
                            reticleTarget = 0;
                            reticleOverTeammate = true;
                        }
                        else
                        {
                            reticleTarget = 1;
                            if (weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.reticleMaterial)
                                weaponsControllerScript.currentGun.reticleMaterial.material.color = Color.red;
                        }
                        reticleOverPlayerID = target.networkPlayerScript.playerID;
                        // On map 14 without base-camp killing, every player under the reticle
                        // counts as a teammate, which blocks firing.
                        if (ClientScript.mapID == 14 && !ClientScript.allowKillInBaseCamp)
                        {
                            reticleTarget = 0;
                            reticleOverTeammate = true;
                        }
                    }
                }
                else
                {
                    reticleTarget = 0;
                    if (weaponsControllerScript && weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.reticleMaterial)
                        weaponsControllerScript.currentGun.reticleMaterial.material.color = Color.white;
                }


                //Vehicle teammate picker
                if (aDistance < LevelSettingsScript.theFogDistance + 25 && hitRoot != gameObject.transform)
                {
                    OperableController oHit = hitRoot.GetComponent<OperableController>();
                    if (oHit)
                    {
                        if (ClientScript.teamCount != 0 && oHit.teamID == teamID)
                        {
                            reticleTarget = 0;
                            reticleOverTeammate = true;
                        }
                        else
                        {
                            reticleTarget = 1;
                            if (weaponsControllerScript && weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.reticleMaterial)
                                weaponsControllerScript.currentGun.reticleMaterial.material.color = Color.red;
                        }
                    }
                    else
                    {
                        SpawnableObject hitSpawnable = hitRoot.GetComponent<SpawnableObject>();
                        if (hitSpawnable && hitSpawnable.ownerID != -1)
                        {
                            Player owner = ClientScript.players[hitSpawnable.ownerID];
                            if (ClientScript.teamCount != 0 && owner != null && owner.teamID == teamID && hitSpawnable.ownerID != ClientScript.playerID)
                            {
                                reticleTarget = 0;
                                reticleOverTeammate = true;
                            }
                            else
                                reticleTarget = 1;
                        }
                    }

                }
                else
                    if (weaponsControllerScript && weaponsControllerScript.currentGun && weaponsControllerScript.currentGun.reticleMaterial)
                    weaponsControllerScript.currentGun.reticleMaterial.material.color = Color.white;
            }
        }
        else
        {
            setTargetPoint(endPoint);
            reticleTarget = 0;
        }
        // In iron sight the look point is fixed at 43.5% of the screen width, 100 units ahead. In
        // the primary position it is the exact target. Otherwise it moves 30% of the way toward
        // the target on each call.
        if (isGunSpreadOff())
            lookPoint = cameraToUse.ScreenToWorldPoint(new Vector3(cameraToUse.pixelWidth * 0.435f, reticleVerticalPosition, 100));
        else if (cameraPrimaryPosition)
            lookPoint = targetPoint;
        else
            lookPoint = Vector3.Lerp(lookPoint, targetPoint, 0.3f);
    }
    public virtual void setTargetPoint(Vector3 newTarget)
    {
        targetPoint = newTarget;
    }
    public virtual void kickAntiHack(DataPointType type)
    {
        MSConnectionClientSide.theInstance.kickAntiHack(type);
    }
    /// <summary>
    /// Searches the siblings of this object and their descendants, starting from the parent.
    /// </summary>
    public virtual GameObject findChild(string name)
    {
        return findChild(name, transform.parent);
    }
    /// <summary>
    /// Depth-first search that returns the first descendant with the exact name, or null. Earlier
    /// children and their subtrees are searched before later ones.
    /// </summary>
    public virtual GameObject findChild(string name, Transform theTransform)
    {
        GameObject child = null;
        Transform aTransform = null;
        int max = theTransform.childCount;
        for (int i = 0; i < max; i++)
        {
            aTransform = theTransform.GetChild(i);
            if (aTransform.name == name) return aTransform.gameObject;
            else
                if (aTransform.childCount != 0)
            {
                child = findChild(name, aTransform);
                if (child) return child;
            }
        }
        return null;
    }
}
