using System;
using UnityEngine;

// Moves the character: walking, crouching, sprinting, falling and the parachute.
[Serializable]
public class CharacterMotor : MonoBehaviour
{
	public float maxForwardSpeed = 6f;
	[NonSerialized]
	public bool grounded = true;
	[NonSerialized]
	public bool isCrouch;
	[NonSerialized]
	public bool isSprinting;
	[NonSerialized]
	public bool isRunning;
	[NonSerialized]
	public bool parachuteDeployed;
	[NonSerialized]
	public Vector3 velocity;

	public virtual bool isFreeFalling()
	{
		return !grounded && velocity.y < 0f;
	}

	public virtual void setSprint(bool sprint)
	{
		isSprinting = sprint;
	}

	public virtual void setRunning(bool running)
	{
		isRunning = running;
	}
}
