using System;
using UnityEngine;

// A spawnable the player places from the item bar: where it may be used and how it is placed.
[Serializable]
public class DeployableObject : SpawnableObject
{
	public bool allowWhileFalling;
	public bool allowInfantry = true;
	public bool allowStationaries;
	public bool allowVehicles;
	public bool allowHelicopters;
	public bool allowJets;
	// Skip the range check.
	public bool alwaysDeploy;
	public bool allowTargetPlayers;
	public bool createInstanceOnServer;
	// The steepest surface it sticks to, in degrees.
	public float stickyAngle = 45f;
	// The placement footprint; none means no collision check.
	public BoxCollider deployZone;
	// Whether placing it plays a deploy animation, on the user or on another player.
	public bool deployAnimation;
	public bool deployOtherAnimation;
	[NonSerialized]
	public Vector3 targetPosition;
	[NonSerialized]
	public Quaternion targetRotation;
	// Deployed from the first-person view: its deploy animation plays on the first-person arms.
	[NonSerialized]
	public bool fpsMode;

	public virtual void init(Vector3 position, Quaternion rotation)
	{
		targetPosition = position;
		targetRotation = rotation;
	}

	// Lets go of it: a thrown object (one with a rigidbody) leaves from the hand, any other is placed at its target;
	// its scripts get OnDeploy.
	public virtual void deploy()
	{
		transform.parent = null;
		if (!GetComponent<Rigidbody>())
		{
			transform.position = targetPosition;
			transform.rotation = targetRotation;
		}
		SendMessage("OnDeploy", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void setFPSmode(bool fps)
	{
		fpsMode = fps;
	}
}
