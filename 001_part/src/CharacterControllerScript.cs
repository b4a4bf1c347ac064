using System;
using System.Collections;
using UnityEngine;

// The character's body: motor, animation, sound, hitboxes and the on-foot weapons, bound to its PlayerController.
[Serializable]
public class CharacterControllerScript : MonoBehaviour
{
	public static bool stopMovement;

	public CharacterMotor motor;
	public AnimationController theAnimationController;
	public SoundEffectController soundEffectController;
	public SimpleAppearanceController simpleAppearanceController;
	public CullingComponent cullingComponent;
	[NonSerialized]
	public Parachute parachute;
	public SphereCollider headCollider;
	public Collider chestCollider;
	public CharacterController controller;
	public GameObject knifeCollider;
	public Collider runOverCollider;
	public ParticleSystem burningParticles;
	public Transform rightGun;
	public Transform myTransform;
	public Vector3 camLocationSprint;
	public int lodState;
	public WeaponsController weaponsControllerScript;
	[NonSerialized]
	public PlayerController playerController;
	private float cameraRotationY;
	private float cameraRotationX;
	private float ironSightReadyTime;

	public virtual void Awake()
	{
		myTransform = transform;
	}

	// Binds a body from the pool to its player: the network links, the on-foot weapons, and for the own player the
	// layers its own rays pass through.
	public virtual void initialize(PlayerController player)
	{
		playerController = player;
		NetworkPlayerScript networkPlayer = player.networkPlayerScript;
		networkPlayer.networkCharacter = GetComponent<NetworkCharacter>();
		networkPlayer.networkCharacter.theCharacterController = this;
		networkPlayer.thePlayerController = player;
		networkPlayer.theCharacterTransform = transform;
		player.weaponsControllerScript = weaponsControllerScript;
		networkPlayer.theWeaponsController = weaponsControllerScript;
		weaponsControllerScript.initialize(player);
		bool isMine = networkPlayer.isMine();
		enabled = isMine;
		motor.enabled = isMine;
		networkPlayer.networkCharacter.enabled = !isMine;
		cameraRotationY = transform.eulerAngles.y;
		IgnoreCulling(isMine);
		// Another player is seen through the main camera (the local one gets it with the view).
		if (!isMine) player.setPlayerCamera(CameraControllerScript.theInstance.mainCamera);
		if (isMine)
		{
			RCUtils.setLayerRecursivelyNotRaycast(transform, 9);
			knifeCollider.layer = 17;
			runOverCollider.gameObject.layer = 0;
		}
		simpleAppearanceController.updateAppearance();
	}

	// Mounts the weapon in the hand of the current view (the first-person arms or the body); the weapons take up the
	// rounds it kept and the player its spread.
	public virtual void initWeapon(WeaponScript weapon)
	{
		weaponsControllerScript.currentGun = weapon;
		if (!weapon) return;
		weapon.transform.SetParent(theAnimationController.isCurrentView ? FirstPersonScript.theInstance.rightGun : rightGun, false);
		weapon.transform.localPosition = Vector3.zero;
		weapon.transform.localRotation = Quaternion.identity;
		weaponsControllerScript.primaryAmmoCounter = weapon.primaryAmmoCounter;
		weaponsControllerScript.primaryTotalAmmoCounter = weapon.primaryTotalAmmoCounter;
		weaponsControllerScript.secondaryAmmoCounter = weapon.secondaryAmmoCounter;
		weaponsControllerScript.secondaryTotalAmmoCounter = weapon.secondaryTotalAmmoCounter;
		playerController.gunSpread = weapon.gunSpread;
		playerController.fireSpread = weapon.fireSpread;
		playerController.spreadSensitivity = weapon.spreadSensitivity;
		playerController.recoilSensitivity = weapon.recoilSensitivity;
	}

	// The on-foot camera of the viewed player: the mouse turns the own player's view (pitch within 90 degrees,
	// inverted when set) and its body with it (another player's view follows its body), and the camera sits at the
	// eyes (first person) or over a shoulder behind them (third person, the side camera3rdPersonView picks), kicked
	// up by the recoil.
	public virtual void updateCamera()
	{
		PlayerController player = playerController;
		if (player.networkPlayerScript.isMine() && GameControllerScript.allowMouseInput)
		{
			float sensitivity = GameSettingsController.mouseSensitivity * (player.fieldOfView / 60);
			float pitchDelta = InputMapper.GetAxis("AimV") * sensitivity * 7.5f;
			if (GameSettingsController.inverseLook) pitchDelta = -pitchDelta;
			cameraRotationY += InputMapper.GetAxis("AimH") * sensitivity * 6;
			cameraRotationX = Mathf.Clamp(cameraRotationX - pitchDelta, -90, 90);
		}
		if (player.networkPlayerScript.isMine()) myTransform.rotation = Quaternion.Euler(0f, cameraRotationY, 0f);
		else cameraRotationY = myTransform.eulerAngles.y;
		Quaternion look = Quaternion.Euler(cameraRotationX - player.recoilV, cameraRotationY + player.recoilH, 0f);
		Vector3 eyes = headCollider.transform.TransformPoint(headCollider.center);
		Transform cameraTransform = player.getPlayerCamera().transform;
		cameraTransform.rotation = look;
		if (player.getCameraPrimaryPosition())
		{
			cameraTransform.position = eyes;
			FirstPersonScript.theInstance.updateAnimation(myTransform, cameraTransform);
		}
		else
			cameraTransform.position = eyes + look * new Vector3(PlayerController.camera3rdPersonView == 0 ? 0.6f : -0.6f, 0.3f, -2.5f);
		if (!player.isIronSight()) ironSightReadyTime = Time.time + 0.25f;
	}

	public virtual void removeView()
	{
		theAnimationController.isCurrentView = false;
		FirstPersonScript.theInstance.setVisible(false);
	}

	public virtual void setCameraRotaton(float yaw, float pitch)
	{
		cameraRotationY = yaw;
		cameraRotationX = pitch;
		myTransform.rotation = Quaternion.Euler(0f, yaw, 0f);
	}

	public virtual float getCameraRotatonY()
	{
		return cameraRotationY;
	}

	public virtual void IgnoreCulling(bool ignore)
	{
		cullingComponent.ignoreCulling = ignore;
	}

	public virtual void SetCullingVisible(bool visible, bool force)
	{
		if (!force && cullingComponent.visible == visible) return;
		cullingComponent.visible = visible;
		foreach (Renderer aRenderer in GetComponentsInChildren<Renderer>(true)) aRenderer.enabled = visible;
	}

	// The collision capsule, standing on the ground, is lower when crouched.
	public virtual void updateControllerHeight(bool crouched, bool isMine)
	{
		controller.height = crouched ? 1.3f : 2f;
		controller.center = new Vector3(0f, controller.height * 0.5f, 0f);
	}

	// Also called when the body comes back from a vehicle: it starts at rest.
	public virtual void OnEnable()
	{
		if (motor) motor.velocity = Vector3.zero;
		if (theAnimationController) theAnimationController.velocity = Vector3.zero;
	}

	// The body's fire animation (an attack with a melee weapon), then the muzzle flash goes out.
	public virtual IEnumerator OnFirePrimary()
	{
		WeaponScript gun = weaponsControllerScript.currentGun;
		GetComponent<Animation>().CrossFade(gun && gun.type == WeaponType.Melee ? "attack" : "fire");
		yield return new WaitForSeconds(0.05f);
		if (gun) gun.hideMuzzleFlash();
	}

	// The body's speed, from how far it moved in the last frame.
	public virtual Vector3 getVelocity()
	{
		return theAnimationController.velocity;
	}

	public virtual bool isDeployingObject()
	{
		return theAnimationController.isDeployingObject();
	}

	// The iron-sight pose takes a quarter second to raise.
	public virtual bool isIronSightReady()
	{
		return Time.time >= ironSightReadyTime;
	}
}
