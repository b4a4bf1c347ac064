using System;
using UnityEngine;

// The character's animations: movement, firing, reloading, melee and deploying items.
[Serializable]
public class AnimationController : MonoBehaviour
{
	[NonSerialized]
	public bool isCurrentView;
	[NonSerialized]
	public Vector3 velocity;

	public virtual bool allowShooting()
	{
		// TODO(issue 8): false during animations that block firing.
		return true;
	}

	public virtual bool allowMeleeWeapons()
	{
		// TODO(issue 8): whether a melee attack may start now.
		return true;
	}

	public virtual bool isAttacking()
	{
		// TODO(issue 8): true during a melee or attack animation.
		return false;
	}

	public virtual bool isDeployingObject()
	{
		// TODO(issue 8): true during a deploy animation.
		return false;
	}

	public virtual void resetReload()
	{
		// TODO(issue 8): cancel the reload animation.
	}

	public virtual void playDeployAnimation(PlayerController player, DeployableObject deployable, string clipName, bool onOtherPlayer)
	{
		// TODO(issue 8): play "deploy_"+objectName, or "deployOther_"+objectName on another player.
	}
}
