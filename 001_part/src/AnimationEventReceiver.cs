/*
 * Forwards animation events to the static gun owner and the first-person instance, and runs the
 * throw event as a coroutine on this component.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationEventReceiver : MonoBehaviour
{
	public AnimationEventReceiver()
	{
	}

	public virtual void throwGunEvent()
	{
		StartCoroutine(FirstPersonScript.gunOwner.throwGunEvent());
	}

	public virtual void showGunEvent()
	{
		FirstPersonScript.gunOwner.showGunEvent();
	}

	public virtual void deployObjectEvent()
	{
		FirstPersonScript.theInstance.deployObjectEvent();
	}

	public virtual void Main()
	{
	}
}
