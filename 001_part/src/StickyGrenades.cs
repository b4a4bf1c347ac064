/*
 * Sticky grenade thrown by a networked player. OnNetworkAwake shows the model for the owner's
 * team. The OnDeploy coroutine launches it from the owner toward their aim point and turns on
 * smoke and trails. It then detonates about 3.5 s later unless something detonates it first. Once
 * a short grace period ends, the first collision either detonates it (objects tagged "Projectile")
 * or sticks it to what it hit. LateUpdate also raycasts along each frame's movement to catch
 * colliders tagged "Ignore Rat Trap". handleDetonation runs once, triggering splash damage and
 * spawning an explosion effect chosen by quality level. A HUD icon is drawn over the grenade from
 * 0.7 s after the throw.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


[Serializable]
public class StickyGrenades : MonoBehaviour
{
	public bool overrideParticles;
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
	private int playerID;
	private PlayerController playerControllerScript;
	private Vector3 previousPosition;
	private Transform theTransform;
	private Rigidbody theRigidbody;
	private bool isExploded;
	/// <summary>
	/// Infinity keeps OnGUI from drawing anything until OnDeploy sets a real time.
	/// </summary>
	private float showHUDTimer = float.PositiveInfinity;
	/// <summary>
	/// While true, OnCollisionEnter ignores contacts, so the grenade cannot stick or detonate right
	/// after leaving the hand.
	/// </summary>
	private bool delaySticking;
	private RaycastHit hit = new RaycastHit();
	private bool isHit;
	private float skinWidth = 0.1f;
	private float minimumExtent;
	private float partialExtent;
	private float sqrMinimumExtent;

	public virtual void Awake()
	{
		// Both models start hidden; OnNetworkAwake shows exactly one of them.
		grenade_red.SetActive(false);
		grenade_blue.SetActive(false);
		theRigidbody = GetComponent<Rigidbody>();
		theTransform = transform;
		// Collisions stay off while the grenade is held and are enabled in OnDeploy.
		theRigidbody.detectCollisions = false;
		previousPosition = theRigidbody.position;
		if(smoke)
			smoke.emit = false;
		else if(smokePS)
			smokePS.Stop(true);
	}

	public virtual void OnNetworkAwake(bool deployed)
	{
		isExploded = false;
		playerID = deployable.ownerID;
		Player player = ClientScript.players[playerID];
		// Team 0, or player type 8, gets the blue model; everyone else gets red.
		if (player.teamID == 0 || player.typeID == 8)
			grenade_blue.SetActive(true);
		else
			grenade_red.SetActive(true);
		playerControllerScript = player.networkPlayerController.thePlayerController;
		if (!deployed)
		{
			grenadeOffset.localPosition = Vector3.zero;
			grenadeOffset.localRotation = Quaternion.identity;
		}
		if (grenadeTrail_blue) grenadeTrail_blue.enabled = false;
		if (grenadeTrail_red) grenadeTrail_red.enabled = false;
	}

	public virtual IEnumerator OnDeploy()
	{
		// A hard 5 s lifetime backs up the normal detonation at the end of this coroutine.
		Destroy(gameObject, 5f);
		delaySticking = true;
		if (playerControllerScript.networkPlayerScript.isMine() && playerControllerScript.getCameraPrimaryPosition())
		{
			FirstPersonScript.setFPSshader(grenade_red.transform, true);
			FirstPersonScript.setFPSshader(grenade_blue.transform, true);
		}
		if (playerControllerScript.networkPlayerScript.isMine())
		{
			FirstPersonScript.setFPSshader(grenade_red.transform, false);
			FirstPersonScript.setFPSshader(grenade_blue.transform, false);
		}
		showHUDTimer = Time.time + 0.7f;
		theRigidbody.detectCollisions = true;
		theRigidbody.isKinematic = false;
		// Continuous dynamic detection lets the fast-moving grenade register contacts with thin
		// colliders it would otherwise pass through between physics steps.
		theRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
		transform.parent = null;
		grenadeOffset.localPosition = Vector3.zero;
		if (playerControllerScript && playerControllerScript.theCharacter)
		{
			Collider grenadeCollider = GetComponent<Collider>();
			if(playerControllerScript.theCharacter.gameObject.activeInHierarchy)
				Physics.IgnoreCollision(grenadeCollider, playerControllerScript.theCharacter.controller, true);
			if(playerControllerScript.theCharacter.headCollider.gameObject.activeInHierarchy)
				Physics.IgnoreCollision(grenadeCollider, playerControllerScript.theCharacter.headCollider, true);
			if(playerControllerScript.theCharacter.gameObject.activeInHierarchy)
				Physics.IgnoreCollision(grenadeCollider, playerControllerScript.theCharacter.chestCollider, true);
			if (BulletPassBy.theInstance) Physics.IgnoreCollision(grenadeCollider, BulletPassBy.theInstance, true);
			// Moves the centre of mass to the collider's bounds centre, so the random torque spins
			// it around the visible shape.
			theRigidbody.centerOfMass = theTransform.InverseTransformPoint(grenadeCollider.bounds.center);
			// The impulse is 25 along the aim direction, plus 1 upward, plus 70% of the thrower's
			// velocity. For a 1 kg body thrown while standing still, that is 25 units/s toward the
			// target and 1 upward.
			theRigidbody.AddForce((playerControllerScript.targetPoint - transform.position).normalized * 25.0f + new Vector3(0, 1, 0) + playerControllerScript.theCharacter.getVelocity() * 0.7f, ForceMode.Impulse);
			theRigidbody.AddTorque(UnityEngine.Random.value * 5, UnityEngine.Random.value * 5, UnityEngine.Random.value * 5);
		}
		if(smoke)
			smoke.emit = true;
		else if(smokePS)
			smokePS.Play(true);
		yield return new WaitForSeconds(0.2f);
		float trailTime = 0;
		if (grenade_blue.activeSelf && grenadeTrail_blue)
		{
			trailTime = grenadeTrail_blue.time;
			// The trail time is held at 0.3 for one frame and then restored before the trail is
			// shown.
			grenadeTrail_blue.time = 0.3f;
			yield return null;
			grenadeTrail_blue.time = trailTime;
			grenadeTrail_blue.enabled = true;
		}
		if (grenade_red.activeSelf && grenadeTrail_red)
		{
			trailTime = grenadeTrail_red.time;
			grenadeTrail_red.time = 0.3f;
			yield return null;
			grenadeTrail_red.time = trailTime;
			grenadeTrail_red.enabled = true;
		}
		// Sticking is enabled about 0.2 s after the throw, plus up to two frames for the trails.
		delaySticking = false;
		// With the earlier 0.2 s wait, the grenade detonates roughly 3.5 s after deploy if nothing
		// has detonated it sooner.
		yield return new WaitForSeconds(3.3f);
		handleDetonation();
		Destroy(gameObject);
	}

	public virtual void LateUpdate()
	{
		UnityEngine.Vector3 movement;
		float distance;
		// Skips the sweep when the grenade has moved no more than the minimum extent since the
		// last checked position.
		if ((previousPosition - theTransform.position).sqrMagnitude <= sqrMinimumExtent)
			return;
		movement = theTransform.position - previousPosition;
		distance = movement.magnitude;
		// Only a hit whose collider is tagged "Ignore Rat Trap" detonates here. The grenade is
		// first pulled back from the hit point along its movement by partialExtent.
		if (Physics.Raycast(previousPosition, movement, out hit, distance, GameControllerScript.theInstance.projectileIgnoreMask.value) && hit.collider.CompareTag("Ignore Rat Trap"))
		{
			theTransform.position = hit.point - movement / distance * partialExtent;
			handleDetonation();
			Destroy(gameObject);
		}
		previousPosition = theTransform.position;
	}

	public virtual void OnGUI()
	{
		if (Time.time <= showHUDTimer) return;
		Vector3 screenPosition = CameraControllerScript.theInstance.mainCamera.WorldToScreenPoint(theTransform.position);
		// Nothing is drawn behind the camera. Beyond 15 units only the owner sees the icon, which
		// is centred horizontally and drawn 35 pixels above the grenade, with the screen y flipped
		// for GUI coordinates.
		if (screenPosition.z <= 0) return;
		if (screenPosition.z >= 15 && !playerControllerScript.networkPlayerScript.isMine())
			return;
		GUI.DrawTexture(new Rect(screenPosition.x - grenadeHUD.width * 0.5f, Screen.height - screenPosition.y - 35, grenadeHUD.width, grenadeHUD.height), grenadeHUD);
	}

	public virtual void OnCollisionEnter(Collision collision)
	{
		if (delaySticking) return;
		// Being hit by a projectile detonates the grenade at once.
		if (collision.gameObject.CompareTag("Projectile"))
		{
			handleDetonation();
			Destroy(gameObject);
		}
		else
		{
			// Sticks to the first contact's collider: it becomes kinematic without gravity and is
			// parented to that collider, so it follows the object as it moves.
			ContactPoint contactPoint = collision.contacts[0];
			theRigidbody.isKinematic = true;
			theRigidbody.useGravity = false;
			LogMgr.Log(contactPoint.otherCollider.name);
			transform.parent = contactPoint.otherCollider.transform;
		}
	}

	public virtual void handleDetonation()
	{
		// OnDeploy, LateUpdate and OnCollisionEnter can each call this; the flag makes sure only
		// the first call detonates.
		if (isExploded) return;
		isExploded = true;
		// Splash type 9 with no direct target, so every object inside the trigger is checked the
		// same way.
		if (splashDamage) splashDamage.splash(playerID, null, 9, true);
		// Quality above 0 uses the high-detail variant. The custom prefab is used when no impact
		// type is set or overrideParticles is on; otherwise the pooled explosion for impactType is
		// used.
		if (QualitySettings.GetQualityLevel() > 0)
			if (impactType == ExplosiveParticleType.None || overrideParticles)
				ImpactParticlePooler.CreateCustomParticle(explosionPrefabHigh, transform.position, Quaternion.identity);
			else
				ImpactParticlePooler.CreateExplosionParticle(impactType, true, transform.position, Quaternion.identity);
		else
			if (impactType == ExplosiveParticleType.None || overrideParticles)
				ImpactParticlePooler.CreateCustomParticle(explosionPrefab, transform.position, Quaternion.identity);
			else
				ImpactParticlePooler.CreateExplosionParticle(impactType, false, transform.position, Quaternion.identity);
	}
}
