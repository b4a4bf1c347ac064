/*
 * Runs grenade scenarios in the GameClient scene. The constructor builds a fresh World for each
 * test; Grenade<T> swaps the item-bar grenade prefab for another kind; Held throws with G; Enemy
 * adds a hostile player. Damage shows up as "PLAYER_HEALTH" sends in NetworkView.sent, read back
 * through Sent. Bursts are counted from log lines, which is why the constructor enables every log
 * category. The tests check flight, the fuse of about 3.5 s, impact sounds, projectile set-off,
 * the smoke cloud's damage over time, sticky attachment, and how SplashDamageScript picks its
 * victims.
 */
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The local player of the host's GameClient scene throws the item-bar grenade with G; the scene answers the item use as
// the server would and the deploy animation lets it go.
public class GrenadeTests
{
	readonly PlayerController player;

	/// <summary>
	/// xUnit builds a new instance for each test, so each test starts from its own reset World and
	/// scene.
	/// </summary>
	public GrenadeTests()
	{
		World.Reset();
		// Sent messages are kept in a static list, so it is emptied here.
		NetworkView.sent.Clear();
		// One enabled ActiveLog per LogCategory, so every category logs, including the burst lines
		// that Bursts counts.
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = Array.ConvertAll(new int[(int)LogCategory.Length], i => new ActiveLog("") { enabled = true }));
		Scenes.Register();
		World.LoadScene("GameClient");
		// Gives the scene 1.1 s to start before the local player is read.
		World.RunSeconds(1.1f);
		player = GameControllerScript.thePlayerController;
		// Slot 4 is the item-bar grenade, the same slot Grenade<T> overwrites.
		InventoryController.itemList[4].downloadItemCompleted = true;
	}

	/// <summary>
	/// Each send of the command becomes its arguments joined by commas, for example "40,0,1,0,9".
	/// </summary>
	static string[] Sent(string command) { return NetworkView.sent.Where(s => s.name == command).Select(s => string.Join(",", s.args)).ToArray(); }
	static int Bursts() { return World.Log.Count(l => l.EndsWith("Activate splash</color>")); }
	/// <summary>
	/// The single contact's otherCollider is the hitting collider itself.
	/// </summary>
	static Collision Hit(Collider by, Vector3 speed) { return new Collision { collider = by, relativeVelocity = speed, contacts = new[] { new ContactPoint { otherCollider = by } } }; }

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// That kind of grenade in place of the scene's frag grenade.
	static T Grenade<T>() where T : MonoBehaviour
	{
		// The holder is inactive so the built grenade stays dormant like a prefab until it is
		// spawned from the item slot.
		GameObject holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject g = Child(holder, typeof(T).Name);
		g.AddComponent<SphereCollider>();
		g.AddComponent<Rigidbody>().isKinematic = true;
		// dynamic lets the same field names be set on whichever grenade type T is.
		dynamic grenade = g.AddComponent<T>();
		grenade.deployable = g.AddComponent<DeployableObject>();
		grenade.deployable.alwaysDeploy = grenade.deployable.deployAnimation = true;
		grenade.grenadeOffset = Child(g, "Offset").transform;
		grenade.grenade_blue = Child(grenade.grenadeOffset.gameObject, "Blue");
		grenade.grenade_red = Child(grenade.grenadeOffset.gameObject, "Red");
		InventoryController.theInstance.masterItemList[4].spawnable = grenade.deployable;
		return grenade;
	}

	// Throws the item-bar grenade: it wakes in the hand.
	static T Held<T>() where T : MonoBehaviour
	{
		World.Press(KeyCode.G);
		World.RunFrames(1);
		// One frame after G the spawned grenade is in the right gun's hierarchy.
		return FirstPersonScript.theInstance.rightGun.GetComponentInChildren<T>();
	}

	// An enemy (player 1) standing there, out of spawn protection.
	static PlayerController Enemy(Vector3 at)
	{
		PlayerController enemy = World.Create<PlayerController>("Enemy", p => { p.tag = "Player"; p.isNotControllable = true; p.gameObject.AddComponent<NetworkPlayerScript>(); });
		enemy.transform.position = at;
		// Replaces the player table with the local player and a team-1 player with id 1 linked to
		// this enemy.
		ClientScript.players = new[] { ClientScript.player, new Player { id = 1, teamID = 1, networkPlayerController = enemy.networkPlayerScript } };
		enemy.networkPlayerScript.playerID = 1;
		enemy.networkPlayerScript.teamID = enemy.teamID = 1;
		enemy.instantiateCharacter(0);
		enemy.setInvincible(0f);
		return enemy;
	}

	/// <summary>
	/// Waits up to a second for the grenade to leave the hand and returns that moment as the throw
	/// time.
	/// </summary>
	static float Released(Component grenade) { Assert.True(World.RunUntil(() => grenade.transform.parent == null, 1f)); return Time.time; }

	[Fact]
	public void FragFliesFromTheHandTrailsShowsItsMarkerAndBurstsOnceThreeAndAHalfSecondsLater()
	{
		Grenades frag = Held<Grenades>();
		// The local player is on the default team here, so the blue model shows.
		Assert.Equal((true, false), (frag.grenade_blue.activeSelf, frag.grenade_red.activeSelf));
		Assert.Equal(FirstPersonScript.theInstance.rightGun, frag.transform.parent);
		frag.grenadeHUD = new Texture2D(8, 8) { name = "marker" };
		frag.explosionPrefab = new GameObject("Low");
		frag.explosionPrefabHigh = new GameObject("High");
		SplashDamageScript splash = frag.splashDamage;

		// Thrown on the run: the impulse toward the aim point, up, and 70% of the thrower's velocity.
		while (frag.transform.parent != null) { player.theCharacter.transform.position += new Vector3(0.05f, 0f, 0f); World.RunFrames(1); }
		float thrown = Time.time;
		Vector3 run = player.theCharacter.getVelocity();
		Assert.True(run.magnitude > 1f);
		Vector3 aim = (player.targetPoint - frag.transform.position).normalized;
		// Expected launch velocity: the normalized aim direction times 25, plus one unit up, plus
		// 0.7 of the run velocity, within 0.01.
		Assert.True((frag.GetComponent<Rigidbody>().velocity - aim * 25f - Vector3.up - run * 0.7f).magnitude < 0.01f);
		// The grenade ignores the thrower's body and head colliders so it does not hit him on
		// release.
		foreach (Collider c in new Collider[] { player.theCharacter.controller, player.theCharacter.headCollider }) Assert.Contains((frag.GetComponent<Collider>(), c), Physics.ignored);
		Assert.False(frag.grenadeTrail_blue.enabled);
		World.RunSeconds(0.25f);
		Assert.True(frag.grenadeTrail_blue.enabled);
		Assert.False(frag.grenadeTrail_red.enabled);
		// The marker is not drawn at 0.25 s after the throw but is by 0.75 s.
		Assert.DoesNotContain(World.Screen, s => s.EndsWith(" marker"));
		World.RunSeconds(0.5f);
		Assert.Contains(World.Screen, s => s.EndsWith(" marker"));

		// It comes to rest by the thrower: the burst hurts him as grenade damage (type 9), with the high-quality effect.
		frag.GetComponent<Rigidbody>().isKinematic = true;
		// Kinematic, so it stays put half a unit above the thrower.
		frag.transform.position = player.theCharacter.transform.position + new Vector3(0f, 0.5f, 0f);
		Assert.True(World.RunUntil(() => !frag, 4f));
		Assert.InRange(Time.time - thrown, 3.45f, 3.6f);
		Assert.Equal(1, Bursts());
		// The high-quality effect spawns at the grenade's position; the low one is never spawned.
		Assert.Equal(frag.transform.position, GameObject.Find("High(Clone)").transform.position);
		Assert.Null(GameObject.Find("Low(Clone)"));
		splash.SendMessage("OnTriggerEnter", player.theCharacter.controller);
		// Type 9 is the last argument.
		Assert.Equal(new[] { "100,0,0,0,9" }, Sent("PLAYER_HEALTH"));
		World.RunSeconds(0.55f);
		// The splash is gone 0.55 s after the burst.
		Assert.True(splash == null);
	}

	// From play: a second throw before the cooldown is refused; the frag lands on the ground with its hit sound and stays;
	// 3.5 s after the throw its splash (4 m) hurts the jeep beside it, and not an enemy 6 m off nor the thrower.
	[Fact]
	public void FragLandsAndItsSplashHitsWhatIsInItsReachOnly()
	{
		Grenades frag = Held<Grenades>();
		float thrown = Released(frag);
		World.Press(KeyCode.G);
		World.RunFrames(1);
		// The refusal shows on the HUD message text.
		Assert.Equal("Not ready yet!", HUDCtrl.theInstance.messageText.text);
		Rigidbody body = frag.GetComponent<Rigidbody>();
		Assert.True(World.RunUntil(() => body.velocity == Vector3.zero, 2f));
		Assert.Contains(frag.hitSound, frag.GetComponent<AudioSource>().played);
		World.RunSeconds(0.5f);
		Vector3 at = frag.transform.position;
		// It rests with y at 0.1, to three decimal places.
		Assert.Equal(0.1f, at.y, 3);
		OperableController jeep = UnityEngine.Object.FindObjectOfType<OperableController>();
		// The jeep is 3 m away, inside the 4 m reach; the enemy is 6 m away.
		jeep.transform.position = at + new Vector3(3f, -0.1f, 0f);
		Enemy(at + new Vector3(-6f, -0.1f, 0f));

		Assert.True(World.RunUntil(() => Bursts() == 1, 4f));
		Assert.InRange(Time.time - thrown, 3.45f, 3.6f);
		World.RunFrames(2);
		Assert.Equal(300, jeep.spawnable.health);
		// Neither the enemy nor the thrower is hurt, so nothing is sent.
		Assert.Empty(Sent("PLAYER_HEALTH"));
	}

	[Fact]
	public void FragModelByTeamOrTypeImpactSoundBySpeedAndAProjectileSetsItOffEarlyOnce()
	{
		ClientScript.player.teamID = 1;
		Grenades red = Held<Grenades>();
		// On team 1 the red model shows.
		Assert.True(red.grenade_red.activeSelf);
		UnityEngine.Object.Destroy(red.gameObject);
		// 1.1 s passes before the next throw.
		World.RunSeconds(1.1f);
		ClientScript.player.typeID = 8;
		Grenades frag = Held<Grenades>();
		// With typeID 8 the blue model shows even though the team is still 1.
		Assert.Equal((true, false), (frag.grenade_blue.activeSelf, frag.grenade_red.activeSelf));
		Released(frag);

		AudioSource source = frag.GetComponent<AudioSource>();
		Collider ground = GameObject.Find("Ground").GetComponent<BoxCollider>();
		frag.SendMessage("OnCollisionEnter", Hit(ground, new Vector3(0f, -5f, 0f)));
		// A hit at speed 5 plays the hit sound once at volume 0.5; the later hit at 0.5 plays no
		// second sound.
		Assert.Equal((1, 0.5f), (source.played.Count(c => c == frag.hitSound), source.volume));
		frag.SendMessage("OnCollisionEnter", Hit(ground, new Vector3(0f, -0.5f, 0f)));
		Assert.Equal(1, source.played.Count(c => c == frag.hitSound));

		Collider bullet = World.Create<SphereCollider>("Bullet", c => c.tag = "Projectile");
		frag.SendMessage("OnCollisionEnter", Hit(bullet, Vector3.zero));
		// A Projectile-tagged collider sets the grenade off at once. The second hit adds no burst,
		// the grenade is gone a frame later, and nothing more happens when the fuse time passes.
		Assert.Equal(1, Bursts());
		frag.SendMessage("OnCollisionEnter", Hit(bullet, Vector3.zero));
		World.RunFrames(1);
		Assert.True(frag == null);
		World.RunSeconds(4f);
		Assert.Equal(1, Bursts());
	}

	[Fact]
	public void SmokeDetachesAtTheFuseLastsTenSecondsMoreAndItsCloudHurtsForTheThrower()
	{
		SmokeGrenades smoke = Grenade<SmokeGrenades>();
		smoke.smokePS = Child(smoke.gameObject, "Smoke").AddComponent<ParticleSystem>();
		smoke.impactType = ExplosiveParticleType.Smoke;
		GameObject cloud = Child(smoke.transform.parent.gameObject, "Cloud");
		// The cloud lasts 10 s and carries the DOTscript that deals the damage.
		cloud.AddComponent<ParticleSystem>().duration = 10f;
		cloud.AddComponent<DOTscript>();
		// The cloud goes in the third slot of the pooler's high-quality explosion list.
		ImpactParticlePooler.theInstance.explosionsHigh = new GameObject[] { null, null, cloud };

		smoke = Held<SmokeGrenades>();
		ParticleSystem trail = smoke.smokePS;
		float thrown = Released(smoke);
		Assert.True(trail.isPlaying);
		Assert.True(World.RunUntil(() => trail.transform.parent == null, 4f));
		// The trail detaches from the grenade at the fuse, between 3.45 and 3.55 s after the
		// throw, and then stops; the grenade object is inactive by then.
		Assert.InRange(Time.time - thrown, 3.45f, 3.55f);
		Assert.False(trail.isPlaying || smoke.gameObject.activeSelf);

		// An enemy in the cloud loses health each second, credited to the thrower.
		PlayerController enemy = Enemy(new Vector3(0f, 0f, -10f));
		UnityEngine.Object.FindObjectOfType<DOTscript>().SendMessage("OnTriggerEnter", enemy.theCharacter.controller);
		World.RunSeconds(1.05f);
		Assert.True(smoke == null);
		// One tick after about a second.
		Assert.Equal(new[] { "5,0,1,0,9" }, Sent("PLAYER_HEALTH"));
		World.RunSeconds(8.9f);
		// The trail object outlives the fuse by about ten seconds: it is still there at 9.95 s and
		// gone at 10.15 s.
		Assert.True(trail);
		World.RunSeconds(0.2f);
		Assert.True(trail == null);
		World.RunSeconds(1f);
		// Ten ticks in all, one for each second the cloud lasts.
		Assert.Equal(10, Sent("PLAYER_HEALTH").Length);
	}

	[Fact]
	public void StickyHoldsOnToWhatItTouchesAfterAFifthOfASecondAndBurstsOnceWhenShot()
	{
		StickyGrenades sticky = Grenade<StickyGrenades>();
		sticky.splashDamage = Child(sticky.gameObject, "Splash").AddComponent<SplashDamageScript>();
		sticky.explosionPrefabHigh = Child(sticky.transform.parent.gameObject, "Explosion");
		ClientScript.player.teamID = 1;

		sticky = Held<StickyGrenades>();
		Assert.True(sticky.grenade_red.activeSelf);
		Released(sticky);
		Collider crate = World.Create<BoxCollider>("Crate", c => c.transform.position = new Vector3(0f, 1f, -4f));
		sticky.SendMessage("OnCollisionEnter", Hit(crate, Vector3.zero));
		// A contact within the first fifth of a second does not stick.
		Assert.Null(sticky.transform.parent);
		World.RunSeconds(0.25f);
		sticky.SendMessage("OnCollisionEnter", Hit(crate, Vector3.zero));
		Assert.Equal(crate.transform, sticky.transform.parent);
		Vector3 offset = sticky.transform.position - crate.transform.position;
		crate.transform.position += new Vector3(3f, 0f, 0f);
		World.RunFrames(2);
		// Once stuck, it keeps the same offset from the crate when the crate moves, within 1e-4.
		Assert.True((sticky.transform.position - crate.transform.position - offset).magnitude < 1e-4f);

		sticky.SendMessage("OnCollisionEnter", Hit(World.Create<SphereCollider>("Bullet", c => c.tag = "Projectile"), Vector3.zero));
		Assert.Equal(1, Bursts());
		World.RunFrames(1);
		Assert.True(sticky == null);
		World.RunSeconds(4f);
		Assert.Equal(1, Bursts());
	}

	[Fact]
	public void SplashHitsEachPlayerVehicleObjectAndTargetOncePerActivationInReachOrSight()
	{
		PlayerController enemy = Enemy(new Vector3(3f, 0f, -5f));
		player.setInvincible(0f);
		OperableController jeep = World.Create<OperableController>("Jeep", o => { o.spawnable = o.gameObject.AddComponent<SpawnableObject>(); o.spawnable.health = 100; o.transform.position = new Vector3(-2f, 0f, -5f); });
		SpawnableObject turret = World.Create<SpawnableObject>("Turret", s => { s.health = 100; s.transform.position = new Vector3(0f, 0f, -7f); });
		TargetScript target = World.Create<TargetScript>("Board", t => t.gameObject.AddComponent<BoxCollider>(), World.Create<Transform>("Target").transform);
		SplashDamageScript splash = World.Create<SplashDamageScript>("Splash", s => { s.splashDamage = 40f; s.dontDestroySelf = true; });
		// The splash is created inactive and only turns on when set off.
		Assert.False(splash.gameObject.activeSelf);

		// Placed at a ray's hit, 0.2 off the surface; each is hit once, however many of its colliders enter.
		splash.splash(0, null, new RaycastHit { point = new Vector3(0f, 0f, -5f), normal = Vector3.up }, 9);
		// Placed 0.2 along the surface normal from the hit point: (0, 0, -5) plus 0.2 up gives (0,
		// 0.2, -5).
		Assert.Equal(new Vector3(0f, 0.2f, -5f), splash.transform.position);
		void Enter(params Component[] all) { foreach (Component c in all) splash.SendMessage("OnTriggerEnter", c.GetComponent<Collider>() ?? c.gameObject.AddComponent<BoxCollider>()); }
		// Every collider enters twice, yet each target takes damage once.
		for (int i = 0; i < 2; i++) Enter(enemy.theCharacter.controller, enemy.theCharacter.headCollider, jeep, turret, target);
		Assert.Equal(new[] { "40,0,1,0,9" }, Sent("PLAYER_HEALTH"));
		// Jeep and turret each drop from 100 to 100 - 40 = 60, and the target scores once.
		Assert.Equal((60, 60, 1), (jeep.spawnable.health, turret.health, target.score));
		World.RunSeconds(0.55f);
		// dontDestroySelf keeps the splash after it ends; it is only deactivated.
		Assert.True(splash && !splash.gameObject.activeSelf);

		// Reused: a wall blocks the enemy but not the thrower within a unit of it.
		World.Create<BoxCollider>("Wall", b => { b.size = new Vector3(0.2f, 3f, 3f); b.transform.position = new Vector3(1.5f, 0f, -5f); });
		player.theCharacter.transform.position = new Vector3(0f, 0f, -5f);
		// This overload sets it off without a ray hit.
		splash.splash(0, null, 9, true);
		Enter(enemy.theCharacter.controller, player.theCharacter.controller, turret);
		// The wall at x 1.5 lies between the splash and the enemy at x 3, so only the thrower,
		// standing at the splash, is hit.
		Assert.Equal(new[] { "40,0,1,0,9", "40,0,0,0,9" }, Sent("PLAYER_HEALTH"));
		// The turret takes a second 40, from 60 to 20.
		Assert.Equal(20, turret.health);
		World.RunSeconds(0.55f);

		// Another's splash: only with receiverControlsDamage, on the victim's client.
		splash.splash(1, null, 9, true);
		// Another player's splash: without receiverControlsDamage neither the local player nor the
		// turret is hurt.
		Enter(player.theCharacter.controller, turret);
		splash.receiverControlsDamage = true;
		World.RunSeconds(0.55f);
		splash.splash(1, null, 9, true);
		Enter(player.theCharacter.controller, turret);
		Assert.Equal("40,0,0,1,9", Sent("PLAYER_HEALTH").Last());
		// With receiverControlsDamage the local player is hurt, but the turret stays at 20.
		Assert.Equal((3, 20), (Sent("PLAYER_HEALTH").Length, turret.health));
	}
}
