using System;
using UnityEngine;

// The first-person arms and gun view of the local player.
[Serializable]
public class FirstPersonScript : MonoBehaviour
{
	public static FirstPersonScript theInstance;
	// The weapons whose gun the arms hold; gets the throw animation's events.
	public static WeaponsController gunOwner;

	// The hand mount.
	public Transform rightGun;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual void setVisible(bool visible)
	{
		// TODO(issue 8): show or hide the first-person arms and gun.
	}

	public virtual bool changeGun()
	{
		// TODO(issue 8): play the lower-weapon animation; false when the weapon cannot be switched now.
		return true;
	}

	public virtual void updateAnimation(Transform body, Transform cameraTransform)
	{
		// TODO(issue 8): sync the arms to the body's animation and the camera.
	}

	public virtual void deployObjectEvent()
	{
		// TODO(issue 8): animation event: place the deployable being held.
	}
}
