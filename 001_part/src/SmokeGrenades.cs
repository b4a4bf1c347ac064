/// <summary>
/// Runs a thrown smoke grenade. Both team-coloured models start hidden; OnNetworkAwake shows the
/// one that matches the owner's team and links the owner's player controller, which OnDeploy then
/// needs. OnDeploy detaches the grenade, turns physics on, throws it toward the owner's target
/// point, and after 3.5 seconds stops the trailing smoke and detonates. Detonation spawns a pooled
/// explosion and starts any DOTscript in it with the owner's ID. The isExploded flag makes it
/// happen only once, whether a timer or a projectile hit sets it off.
/// </summary>
[System.Serializable]
public class SmokeGrenades : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform grenadeOffset;
	
	public UnityEngine.GameObject grenade_blue;
	
	public UnityEngine.GameObject grenade_red;
	
	public UnityEngine.GameObject explosionPrefabHigh;
	
	public UnityEngine.AudioClip hitSound;
	
	public UnityEngine.Texture2D grenadeHUD;
	
	public UnityEngine.ParticleSystem smokePS;
	
	public DeployableObject deployable;
	
	public ExplosiveParticleType impactType;
	
	public bool overrideParticles;
	
	private int playerID;
	
	private PlayerController playerControllerScript;
	
	private UnityEngine.Vector3 previousPosition;
	
	private UnityEngine.Transform theTransform;
	
	private UnityEngine.Rigidbody theRigidbody;
	
	private bool isExploded;
	
	private float showHUDTimer;
	
	private UnityEngine.AudioSource m_audio;
	
	public SmokeGrenades()
	{
		// Stays at infinity until OnDeploy sets it to 0.7 seconds after the throw.
		this.showHUDTimer = float.PositiveInfinity;
	}
	
	public virtual  void Awake()
	{
		this.grenade_red.SetActive(false);
		this.grenade_blue.SetActive(false);
		this.m_audio = this.GetComponent<UnityEngine.AudioSource>();
		this.theRigidbody = this.GetComponent<UnityEngine.Rigidbody>();
		this.theTransform = this.transform;
		// No collisions happen until OnDeploy turns them back on.
		this.theRigidbody.detectCollisions = false;
		if (null != this.smokePS) {
			this.smokePS.Stop(true);
		}
	}
	
	public virtual  void OnNetworkAwake()
	{
		this.isExploded = false;
		this.playerID = this.deployable.ownerID;
		Player owner = ClientScript.players[this.playerID];
		// Team 0 or type 8 gets the blue model; every other owner gets the red one.
		if (owner.teamID == 0 || owner.typeID == 8) {
			this.grenade_blue.SetActive(true);
		} else {
			this.grenade_red.SetActive(true);
		}
		this.playerControllerScript = owner.networkPlayerController.thePlayerController;
	}
	
	public virtual  System.Collections.IEnumerator OnDeploy()
	{
		// Removes the grenade 5 seconds after the throw as a fallback, later than the 3.5-second
		// detonation.
		UnityEngine.Object.Destroy(this.gameObject, 5f);
		this.previousPosition = this.theRigidbody.position;
		if (this.playerControllerScript.networkPlayerScript.isMine() && this.playerControllerScript.getCameraPrimaryPosition()) {
			FirstPersonScript.setFPSshader(this.grenade_red.transform, true);
			FirstPersonScript.setFPSshader(this.grenade_blue.transform, true);
		}
		if (this.playerControllerScript.networkPlayerScript.isMine()) {
			FirstPersonScript.setFPSshader(this.grenade_red.transform, false);
			FirstPersonScript.setFPSshader(this.grenade_blue.transform, false);
		}
		this.showHUDTimer = UnityEngine.Time.time + 0.7f;
		this.theRigidbody.detectCollisions = true;
		this.theRigidbody.isKinematic = false;
		// Continuous detection stops the fast-moving body from passing through thin colliders
		// between physics steps.
		this.theRigidbody.collisionDetectionMode = UnityEngine.CollisionDetectionMode.ContinuousDynamic;
		// Unparented so it moves in world space instead of following the thrower.
		this.transform.parent = null;
		this.grenadeOffset.localPosition = UnityEngine.Vector3.zero;
		// The throw is only applied when the owner's character exists; otherwise the grenade is
		// released without an impulse.
		if (null != this.playerControllerScript && null != this.playerControllerScript.theCharacter) {
			UnityEngine.Collider myCollider = this.GetComponent<UnityEngine.Collider>();
			if (this.playerControllerScript.theCharacter.gameObject.activeInHierarchy) {
				// Stops the grenade from hitting the thrower's own body and head as it leaves.
				UnityEngine.Physics.IgnoreCollision(myCollider, this.playerControllerScript.theCharacter.controller, true);
			}
			if (this.playerControllerScript.theCharacter.headCollider.gameObject.activeInHierarchy) {
				UnityEngine.Physics.IgnoreCollision(myCollider, this.playerControllerScript.theCharacter.headCollider, true);
			}
			if (null != BulletPassBy.theInstance) {
				UnityEngine.Physics.IgnoreCollision(myCollider, BulletPassBy.theInstance, true);
			}
			// Moves the centre of mass to the collider's centre, in the grenade's own space, so it
			// spins around its visible shape.
			this.theRigidbody.centerOfMass = this.theTransform.InverseTransformPoint(myCollider.bounds.center);
			// Impulse of 25 toward the target, plus 1 upward, plus 70% of the character's
			// velocity; running forward at 5 toward a target straight ahead gives 28.5 forward and
			// 1 up.
			this.theRigidbody.AddForce((this.playerControllerScript.targetPoint - this.transform.position).normalized * 25 + new UnityEngine.Vector3(0, 1f, 0) + this.playerControllerScript.theCharacter.getVelocity() * 0.7f, UnityEngine.ForceMode.Impulse);
			// Random.value lies between 0 and 1, so each axis gets a random spin of up to 5.
			this.theRigidbody.AddTorque(UnityEngine.Random.value * 5, UnityEngine.Random.value * 5, UnityEngine.Random.value * 5);
		}
		if (null != this.smokePS) {
			this.smokePS.Play(true);
		}
		yield return new UnityEngine.WaitForSeconds(3.5f);
		// stopParticles has no yield before its end, so it finishes inside StartCoroutine, and the
		// object is already inactive when handleDetonation reads its position.
		this.StartCoroutine(this.stopParticles());
		this.handleDetonation();
	}

	public virtual  System.Collections.IEnumerator stopParticles()
	{		
		if(smokePS){
			// Unparented so the smoke outlives the grenade and can fade out; the added destructor,
			// with a timeout of 10, removes it later.
			smokePS.transform.parent = null;
			smokePS.Stop();
			// add a destructor to this particle system
			TimedObjectDestructor destructor = smokePS.gameObject.AddComponent<TimedObjectDestructor>();
			destructor.timeOut = 10;
		}
		// Destroyed a second later; a wait here would never end, as deactivating stops this coroutine.
		UnityEngine.Object.Destroy(gameObject, 1);
		gameObject.SetActive(false);
		yield break;
	}

	public virtual  void OnCollisionEnter(UnityEngine.Collision collision)
	{
		// A hit from anything tagged Projectile detonates early; isExploded then stops the later
		// timed call from exploding again.
		if (collision.gameObject.CompareTag("Projectile")) {
			this.handleDetonation();
			return;
		}
		float impactSpeed = collision.relativeVelocity.magnitude;
		// Impacts faster than 1 play the hit sound, with volume set to speed / 10, so a speed of 5
		// gives 0.5.
		if (impactSpeed > 1) {
			this.m_audio.PlayOneShot(this.hitSound);
			this.m_audio.volume = impactSpeed / 10f;
		}
	}
	
	public virtual  void handleDetonation()
	{
		// Guard that makes a second trigger do nothing.
		if (this.isExploded) {
			return;
		}
		this.isExploded = true;
		UnityEngine.GameObject explosion = ImpactParticlePooler.CreateExplosionParticle(this.impactType, true, this.transform.position, UnityEngine.Quaternion.identity);
		DOTscript dotScript = explosion.GetComponentInChildren<DOTscript>();
		if (null != dotScript) {
			dotScript.begin(this.deployable.ownerID);
			LogMgr.Log(this.deployable.ownerID + string.Empty);
		}
	}
	
	public virtual  void Main()
	{
	}

}
