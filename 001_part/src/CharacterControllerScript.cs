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

	public virtual void initialize(PlayerController player)
	{
		playerController = player;
		// TODO(issue 8): bind the pooled body to the player: weapons controller, appearance, layers.
	}

	public virtual void initWeapon(WeaponScript weapon)
	{
		weaponsControllerScript.currentGun = weapon;
		// TODO(issue 8): mount or activate the weapon on the body's right hand.
	}

	public virtual void updateCamera()
	{
		// TODO(issue 8): drive the on-foot camera and aim each LateUpdate for the viewed player.
	}

	public virtual void removeView()
	{
		// TODO(issue 8): tear down the current first- or third-person view before GameControllerScript.setView rebuilds it.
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
		// TODO(issue 8): force the culled or visible state (renderers, animation) even when unchanged if force.
	}

	public virtual void updateControllerHeight(bool crouched, bool isMine)
	{
		// TODO(issue 8): resize the collision capsule (and head hitbox) for the standing or crouched stance.
	}

	public virtual void OnEnable()
	{
		// TODO(issue 8): re-initialise the body after it is re-activated on vehicle exit (motor, animation, weapon).
	}

	public virtual IEnumerator OnFirePrimary()
	{
		// TODO(issue 8): play the third-person fire animation and effects.
		yield break;
	}

	public virtual bool isDeployingObject()
	{
		return theAnimationController.isDeployingObject();
	}

	public virtual bool isIronSightReady()
	{
		// TODO(issue 8): true once the iron-sight pose has finished.
		return false;
	}
}
