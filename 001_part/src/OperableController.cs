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

	public virtual void Awake()
	{
		theTransform = transform;
	}

	// Damage to the vehicle lowers its spawnable's health.
	public virtual void applyDamage(int damage, string hitZone, int attackerID, int method, Vector3 hitPosition)
	{
		spawnable.applyDamage(damage, method);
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

	public virtual bool allowExit(PlayerController player)
	{
		return operableBehavior.allowExit(getPlayerSeat(player));
	}

	public virtual IEnumerator exit(PlayerController player, Action<Vector3> exitCallback)
	{
		// TODO(issue 9): run the exit sequence (settle the vehicle, find a free exit spot), then call exitCallback(location).
		yield break;
	}

	public virtual bool OnExit(PlayerController player, Vector3 position, Quaternion rotation, bool driverBail)
	{
		// TODO(issue 9): apply a server-confirmed exit: free the seat, place the vehicle; false means ignore it.
		return false;
	}

	public virtual IEnumerator ignoreInput()
	{
		// TODO(issue 9): block vehicle input briefly after an exit request.
		yield break;
	}

	public virtual void setInvincible(bool invincible)
	{
		isInvincible = invincible;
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
