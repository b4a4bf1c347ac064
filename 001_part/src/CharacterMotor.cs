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

	// The own player's body (the motor is enabled for it alone) walks forward while Run Forward is held.
	public virtual void Update()
	{
		velocity = GameControllerScript.allowKeyInput && InputMapper.GetKey("Run Forward") ? transform.forward * maxForwardSpeed : Vector3.zero;
		transform.position += velocity * Time.deltaTime;
	}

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
