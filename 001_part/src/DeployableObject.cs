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

	public virtual void init(Vector3 position, Quaternion rotation)
	{
		targetPosition = position;
		targetRotation = rotation;
	}

	public virtual void deploy()
	{
		// TODO(issue 8): detach from the hand and finalise placement at targetPosition/targetRotation.
	}

	public override void OnNetworkAwake(bool deployed)
	{
		// TODO(issue 8): initialise the deployable after its network spawn.
	}

	public virtual void setFPSmode(bool fps)
	{
		// TODO(issue 8): switch the deploy animation and shaders to the first-person form.
	}
}
