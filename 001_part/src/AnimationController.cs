using System;
using UnityEngine;

// The character's animations: movement, firing, reloading, melee and deploying items.
[Serializable]
public class AnimationController : MonoBehaviour
{
	[NonSerialized]
	public bool isCurrentView;
	// The body's speed, from how far it moved in the last frame.
	[NonSerialized]
	public Vector3 velocity;
	private Vector3 lastPosition;
	private DeployableObject deployable;
	private float deployEndTime;

	public virtual void OnEnable()
	{
		lastPosition = transform.position;
	}

	// A deployable still held when its deploy animation ends is released then, and forgotten: one stuck to something
	// later stays.
	public virtual void Update()
	{
		if (Time.deltaTime > 0) velocity = (transform.position - lastPosition) / Time.deltaTime;
		lastPosition = transform.position;
		if (deployable && !isDeployingObject())
		{
			if (deployable.transform.parent != null) deployable.deploy();
			deployable = null;
		}
	}

	public virtual bool allowShooting()
	{
		return !isAttacking() && !isDeployingObject();
	}

	public virtual bool allowMeleeWeapons()
	{
		return !isAttacking();
	}

	public virtual bool isAttacking()
	{
		return GetComponent<Animation>().IsPlaying("attack");
	}

	public virtual bool isDeployingObject()
	{
		return Time.time < deployEndTime;
	}

	public virtual void resetReload()
	{
		GetComponent<Animation>().Stop("reload");
	}

	// Plays on the first-person arms when the deployable is in first-person mode, else on the body.
	public virtual void playDeployAnimation(PlayerController player, DeployableObject deployable, string clipName, bool onOtherPlayer)
	{
		Animation anim = deployable.fpsMode ? FirstPersonScript.theInstance.GetComponent<Animation>() : GetComponent<Animation>();
		anim.CrossFade(clipName);
		this.deployable = deployable;
		deployEndTime = Time.time + (anim[clipName] != null ? anim[clipName].length : 1f);
	}
}
