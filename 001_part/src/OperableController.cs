using System;
using System.Collections;
using UnityEngine;

// A vehicle, turret or aircraft: its seats and occupants, exit rules and the behaviour (IOperable) that drives it.
[Serializable]
public class OperableController : MonoBehaviour
{
	public OperableSeat[] seats;
	public int teamID = -1;
	// The tilt in degrees above which the driver bails out on exit.
	public float bailSteepAngle = 60f;
	public Bounds bounds;
	// Its children are the wheel or skid contact points used to settle the vehicle on exit.
	public Transform groundedPoints;
	public Collider operatorTrigger;
	// The vehicle's stats, given to its behaviour.
	public OperableData data;
	[NonSerialized]
	public IOperable operableBehavior;
	[NonSerialized]
	public Transform theTransform;
	[NonSerialized]
	public SpawnableObject spawnable;
	[NonSerialized]
	public int seatsTaken;
	[NonSerialized]
	public bool isInvincible;
	[NonSerialized]
	public Vector3 velocity;
	// The aim distance for the weapon-aligned reticle.
	[NonSerialized]
	public float currentTargetZ = 100f;
	[NonSerialized]
	public float lastFireTime = -100f;
	[NonSerialized]
	public Vector3 lastFirePosition;
	// Set for a moment after an exit request: the driver's input does not reach the behaviour.
	[NonSerialized]
	public bool inputIgnored;
	private Vector3 lastPosition;

	public virtual void Awake()
	{
		theTransform = transform;
		lastPosition = transform.position;
		operableBehavior = GetComponent<IOperable>();
		spawnable = GetComponent<SpawnableObject>();
		HUDObject marker = GetComponentInChildren<HUDObject>();
		if (marker) marker.operable = this;
		operableBehavior.OnInitialize();
		operableBehavior.updateStats(data);
	}

	public virtual void OnEnable()
	{
		operableBehavior.OnActivate(this);
	}

	public virtual void OnDisable()
	{
		operableBehavior.OnDeactivate();
	}

	// The seat of the driver when it is the local player and its input is not ignored; else null.
	private OperableSeat localDriverSeat()
	{
		PlayerController driver = getDriver();
		return driver && driver.networkPlayerScript.isMine() && !inputIgnored ? getPlayerSeat(driver) : null;
	}

	public virtual void Update()
	{
		OperableSeat seat = localDriverSeat();
		if (seat) operableBehavior.updateOperator(seat, seat.playerController.getCameraPrimaryPosition(), seat.playerController.targetPoint, false);
	}

	// The velocity is the movement of this step.
	public virtual void FixedUpdate()
	{
		OperableSeat seat = localDriverSeat();
		if (seat) operableBehavior.fixedUpdateOperator(seat, seat.playerController.getCameraPrimaryPosition(), seat.playerController.targetPoint, false);
		velocity = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
	}

	// The occupants' bodies ride in their seats.
	public virtual void LateUpdate()
	{
		foreach (OperableSeat seat in seats)
			if (seat.playerController)
			{
				seat.playerController.theCharacter.transform.position = seat.transform.position;
				seat.playerController.theCharacter.transform.rotation = seat.transform.rotation;
			}
	}

	public virtual OperableSeat getPlayerSeat(PlayerController player)
	{
		foreach (OperableSeat seat in seats)
			if (seat.playerController == player) return seat;
		return null;
	}

	public virtual PlayerController getDriver()
	{
		foreach (OperableSeat seat in seats)
			if (seat.type == SeatType.Driver) return seat.playerController;
		return null;
	}

	// Seats the player (out of any other seat here); its body stops colliding until it is out again
	// (PlayerController.enableCollision).
	public virtual void OnEnter(PlayerController player, OperableSeat seat)
	{
		OperableSeat current = getPlayerSeat(player);
		if (current)
		{
			current.playerController = null;
			seatsTaken--;
		}
		seat.playerController = player;
		seatsTaken++;
		ClientScript.players[player.networkPlayerScript.playerID].exitOperableTimer = Time.time;
		player.theCharacter.headCollider.enabled = false;
		player.theCharacter.controller.detectCollisions = false;
		operableBehavior.OnEnter(seat, player.networkPlayerScript.isMine());
	}

	public virtual bool allowExit(PlayerController player)
	{
		return operableBehavior.allowExit(getPlayerSeat(player));
	}

	public virtual IEnumerator exit(PlayerController player, Action<Vector3> exitCallback)
	{
		exitCallback(exitLocation(getPlayerSeat(player)));
		yield break;
	}

	// Beside the seat, out on its side, or on the other side when that way is blocked; at the vehicle's base.
	private Vector3 exitLocation(OperableSeat seat)
	{
		Vector3 from = seat.transform.position;
		Vector3 side = transform.right * ((transform.InverseTransformPoint(from).x < 0f ? -1f : 1f) * (bounds.extents.x + 1f));
		Vector3 to = Physics.Linecast(from, from + side, GameControllerScript.theInstance.exitVehicleIgnoreMask.value) ? from - side : from + side;
		return new Vector3(to.x, transform.position.y, to.z);
	}

	// A confirmed exit: a driver leaves the vehicle where it was settled, the body steps out beside its seat, which
	// is free again, and the body collides again 2 s later. False (ignore it) when the player has no seat here.
	public virtual bool OnExit(PlayerController player, Vector3 position, Quaternion rotation, bool driverBail)
	{
		OperableSeat seat = getPlayerSeat(player);
		if (!seat) return false;
		if (seat.type == SeatType.Driver)
		{
			transform.position = position;
			transform.rotation = rotation;
		}
		player.theCharacter.transform.position = exitLocation(seat);
		seat.playerController = null;
		seatsTaken--;
		ClientScript.players[player.networkPlayerScript.playerID].exitOperableTimer = Time.time;
		operableBehavior.OnExit(seat, player.networkPlayerScript.isMine(), driverBail);
		player.StartCoroutine(player.enableCollision());
		return true;
	}

	public virtual IEnumerator ignoreInput()
	{
		inputIgnored = true;
		yield return new WaitForSeconds(1f);
		inputIgnored = false;
	}

	public virtual void setInvincible(bool invincible)
	{
		isInvincible = invincible;
	}

	// Lowers the vehicle's health unless it is invincible (its driver's spawn protection); at 0 it is destroyed.
	public virtual void applyDamage(int damage, string hitZone, int attackerID, int method, Vector3 hitPosition)
	{
		if (isInvincible || spawnable.health <= 0) return;
		spawnable.health -= damage;
		if (spawnable.health <= 0) operableBehavior.OnDestruct(velocity);
	}

	public virtual Vector3 getRootPosition()
	{
		return transform.position;
	}

	public virtual float getLastFireTime()
	{
		return lastFireTime;
	}

	public virtual Vector3 GetLastFirePosition()
	{
		return lastFirePosition;
	}
}
