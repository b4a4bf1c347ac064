/*
 * Drives a thrown grenade from spawn to explosion. OnNetworkAwake picks the blue or red model from
 * the owner and caches the owner's controller. OnDeploy then uses that controller to detach the
 * grenade, launch it with an impulse, and start the smoke, the trails and a fuse. handleDetonation
 * fires when the fuse runs out, when the grenade touches a Projectile-tagged object, or when a
 * raycast over its frame movement hits an Ignore Rat Trap collider. The isExploded flag lets only
 * the first of these apply splash damage and spawn particles.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Grenades : MonoBehaviour
{
	public Transform grenadeOffset;

	public GameObject grenade_blue;

	public GameObject grenade_red;

	public TrailRenderer grenadeTrail_blue;

	public TrailRenderer grenadeTrail_red;

	public GameObject explosionPrefabHigh;

	public GameObject explosionPrefab;

	public SplashDamageScript splashDamage;

	public AudioClip hitSound;

	public Texture2D grenadeHUD;

	public ParticleEmitter smoke;

	public ParticleSystem smokePS;

	public DeployableObject deployable;

	public ExplosiveParticleType impactType;

	public bool overrideParticles;

	private int playerID;

	private PlayerController playerControllerScript;

	private Vector3 previousPosition;

	private Transform theTransform;

	private Rigidbody theRigidbody;

	private bool isExploded;

	private float showHUDTimer;

	private RaycastHit hit;

	private bool isHit;

	private float skinWidth;

	private float minimumExtent;

	private float partialExtent;

	private float sqrMinimumExtent;

	private AudioSource m_audio;

	public Grenades()
	{
		// An infinite time keeps OnGUI from drawing the marker until OnDeploy sets a real time.
		this.showHUDTimer = float.PositiveInfinity;
		this.hit = default(RaycastHit);
		this.skinWidth = 0.1f;
	}

	public virtual void Awake()
	{
		this.grenade_red.SetActive(false);
		this.grenade_blue.SetActive(false);
		this.m_audio = this.GetComponent<AudioSource>();
		this.theRigidbody = this.GetComponent<Rigidbody>();
		this.theTransform = this.transform;
		// Collisions stay off while the grenade is held, and OnDeploy turns them on when it is
		// thrown.
		this.theRigidbody.detectCollisions = false;
		this.previousPosition = this.theRigidbody.position;
		if (this.smoke)
		{
			this.smoke.emit = false;
		}
		else if (this.smokePS)
		{
			this.smokePS.Stop(true);
		}
	}

	public virtual void OnNetworkAwake(bool deployed)
	{
		this.isExploded = false;
		this.playerID = this.deployable.ownerID;
		Player owner = ClientScript.players[this.playerID];
		// An owner on team 0 or with typeID 8 gets the blue model, and any other owner gets the
		// red one; the lookup by ownerID needs that player slot to be filled.
		if (owner.teamID == 0 || owner.typeID == 8)
		{
			this.grenade_blue.SetActive(true);
		}
		else
		{
			this.grenade_red.SetActive(true);
		}
		if (!deployed)
		{
			this.grenadeOffset.localPosition = Vector3.zero;
			this.grenadeOffset.localRotation = Quaternion.identity;
		}
		if (this.grenadeTrail_blue)
		{
			this.grenadeTrail_blue.enabled = false;
		}
		if (this.grenadeTrail_red)
		{
			this.grenadeTrail_red.enabled = false;
		}
		this.playerControllerScript = owner.networkPlayerController.thePlayerController;
	}

	public virtual IEnumerator OnDeploy()
	{
		// Schedules destruction after 5 seconds as a backstop, later than the fuse below, which
		// ends about 3.5 seconds after the throw.
		UnityEngine.Object.Destroy(this.gameObject, 5f);
		if (this.playerControllerScript.networkPlayerScript.isMine() && this.playerControllerScript.getCameraPrimaryPosition())
		{
			FirstPersonScript.setFPSshader(this.grenade_red.transform, true);
			FirstPersonScript.setFPSshader(this.grenade_blue.transform, true);
		}
		if (this.playerControllerScript.networkPlayerScript.isMine())
		{
			FirstPersonScript.setFPSshader(this.grenade_red.transform, false);
			FirstPersonScript.setFPSshader(this.grenade_blue.transform, false);
		}
		this.showHUDTimer = Time.time + 0.7f;
		this.theRigidbody.detectCollisions = true;
		this.theRigidbody.isKinematic = false;
		this.theRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		this.transform.parent = null;
		this.grenadeOffset.localPosition = Vector3.zero;
		if (this.playerControllerScript && this.playerControllerScript.theCharacter)
		{
			// Stops the grenade from striking its own thrower's body or head, or the pass-by
			// collider, right after release.
			Collider grenadeCollider = this.GetComponent<Collider>();
			if (this.playerControllerScript.theCharacter.gameObject.activeInHierarchy)
			{
				Physics.IgnoreCollision(grenadeCollider, this.playerControllerScript.theCharacter.controller, true);
			}
			if (this.playerControllerScript.theCharacter.headCollider.gameObject.activeInHierarchy)
			{
				Physics.IgnoreCollision(grenadeCollider, this.playerControllerScript.theCharacter.headCollider, true);
			}
			if (BulletPassBy.theInstance)
			{
				Physics.IgnoreCollision(grenadeCollider, BulletPassBy.theInstance, true);
			}
			// Setting the centre of mass to the collider's bounds centre makes the random torque
			// spin the grenade about the collider's centre rather than the transform origin.
			this.theRigidbody.centerOfMass = this.theTransform.InverseTransformPoint(grenadeCollider.bounds.center);
			// The impulse is 25 units toward the aim point, plus 1 up, plus 0.7 of the thrower's
			// velocity; aiming level while standing still gives 25 forward and 1 up.
			this.theRigidbody.AddForce((this.playerControllerScript.targetPoint - this.transform.position).normalized * 25f + new Vector3(0f, 1f, 0f) + this.playerControllerScript.theCharacter.getVelocity() * 0.7f, ForceMode.Impulse);
			this.theRigidbody.AddTorque(UnityEngine.Random.value * 5, UnityEngine.Random.value * 5, UnityEngine.Random.value * 5);
		}
		if (this.smoke)
		{
			this.smoke.emit = true;
		}
		else if (this.smokePS)
		{
			this.smokePS.Play(true);
		}
		yield return new WaitForSeconds(0.2f);
		float trailTime = 0f;
		if (this.grenade_blue.activeSelf && this.grenadeTrail_blue)
		{
			trailTime = this.grenadeTrail_blue.time;
			// Holds the trail time at 0.3 for one frame, then restores the configured value and
			// switches the trail on.
			this.grenadeTrail_blue.time = 0.3f;
			yield return null;
			this.grenadeTrail_blue.time = trailTime;
			this.grenadeTrail_blue.enabled = true;
		}
		if (this.grenade_red.activeSelf && this.grenadeTrail_red)
		{
			trailTime = this.grenadeTrail_red.time;
			this.grenadeTrail_red.time = 0.3f;
			yield return null;
			this.grenadeTrail_red.time = trailTime;
			this.grenadeTrail_red.enabled = true;
		}
		// 0.2 seconds, plus up to two frames, plus 3.3 seconds gives a fuse of about 3.5 seconds
		// from the throw.
		yield return new WaitForSeconds(3.3f);
		this.handleDetonation();
		UnityEngine.Object.Destroy(this.gameObject);
	}

	public virtual void LateUpdate()
	{
		// Raycasts along the whole distance moved since the last check, so a fast grenade cannot
		// pass through an Ignore Rat Trap collider within one frame unnoticed. previousPosition
		// only advances when the movement exceeds the threshold.
		if ((this.previousPosition - this.theTransform.position).sqrMagnitude > this.sqrMinimumExtent)
		{
			Vector3 movement = this.theTransform.position - this.previousPosition;
			float distance = movement.magnitude;
			if (Physics.Raycast(this.previousPosition, movement, out this.hit, distance, GameControllerScript.theInstance.projectileIgnoreMask.value) && this.hit.collider.CompareTag("Ignore Rat Trap"))
			{
				// Moves the grenade back onto the hit point, offset by partialExtent against the
				// direction of travel, before it explodes.
				this.theTransform.position = this.hit.point - movement / distance * this.partialExtent;
				this.handleDetonation();
				UnityEngine.Object.Destroy(this.gameObject);
			}
			this.previousPosition = this.theTransform.position;
		}
	}

	public virtual void OnGUI()
	{
		if (Time.time > this.showHUDTimer)
		{
			Vector3 screenPosition = CameraControllerScript.theInstance.mainCamera.WorldToScreenPoint(this.theTransform.position);
			if (screenPosition.z > 0)
			{
				// The marker shows only for grenades in front of the camera, and then only within
				// 15 units of depth unless the local player threw it. GUI y is flipped from screen
				// y, and the marker is drawn 35 pixels higher.
				if (screenPosition.z < 15 || this.playerControllerScript.networkPlayerScript.isMine())
				{
					GUI.DrawTexture(new Rect(screenPosition.x - this.grenadeHUD.width * 0.5f, Screen.height - screenPosition.y - 35, this.grenadeHUD.width, this.grenadeHUD.height), this.grenadeHUD);
				}
			}
		}
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Projectile"))
		{
			this.handleDetonation();
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else
		{
			float impactSpeed = collision.relativeVelocity.magnitude;
			if (impactSpeed > 1f)
			{
				this.m_audio.PlayOneShot(this.hitSound);
				// Volume scales with impact speed, so 5 units per second gives 0.5; speeds of 1 or
				// less make no sound.
				this.m_audio.volume = impactSpeed / 10f;
			}
		}
	}

	public virtual void handleDetonation()
	{
		if (this.isExploded)
		{
			return;
		}
		this.isExploded = true;
		if (this.splashDamage)
		{
			this.splashDamage.splash(this.playerID, null, 9, true);
		}
		// Quality level 0 uses the low-detail prefab or the false flag, and other levels use the
		// high-detail versions. The custom prefab is chosen when no impact type is set or when
		// overrideParticles is on.
		if (QualitySettings.GetQualityLevel() != 0)
		{
			if (this.impactType == ExplosiveParticleType.None || this.overrideParticles)
			{
				ImpactParticlePooler.CreateCustomParticle(this.explosionPrefabHigh, this.transform.position, Quaternion.identity);
			}
			else
			{
				ImpactParticlePooler.CreateExplosionParticle(this.impactType, true, this.transform.position, Quaternion.identity);
			}
		}
		else if (this.impactType == ExplosiveParticleType.None || this.overrideParticles)
		{
			ImpactParticlePooler.CreateCustomParticle(this.explosionPrefab, this.transform.position, Quaternion.identity);
		}
		else
		{
			ImpactParticlePooler.CreateExplosionParticle(this.impactType, false, this.transform.position, Quaternion.identity);
		}
	}

	public virtual void Main()
	{
	}
}
