using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// The main camera's controller. Its object carries the camera's image effects.
/// </summary>
[Serializable]
public class CameraControllerScript : MonoBehaviour
{
	public static CameraControllerScript theInstance;

	// The scope's fisheye image effect.
	public static Fisheye fisheye;

	// What the camera follows.
	public static Transform target;

	// The player is steering a guided rocket.
	public static bool rocketCam;

	public Camera mainCamera;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual void playAudio(AudioClip clip)
	{
		mainCamera.GetComponent<AudioSource>().PlayOneShot(clip);
	}

	public static bool isRocketCam()
	{
		return rocketCam;
	}

	// The camera rides on the rocket it follows.
	public static void updateRocketCam()
	{
		theInstance.transform.position = target.position;
		theInstance.transform.rotation = target.rotation;
	}

	// In a vehicle the camera rides on its target (the operator's place), turned by the viewed player's view.
	public virtual void LateUpdate()
	{
		PlayerController viewer = GameControllerScript.thePlayerController;
		if (!viewer || !viewer.operable || !target) return;
		transform.position = target.position;
		transform.rotation = Quaternion.Euler(viewer.getCameraRotationX(), viewer.getCameraRotationY(), 0f);
	}

	public static void setTarget(Transform t)
	{
		target = t;
	}

	public static void stopShake(float duration)
	{
		// Nothing in this client shakes the camera, so there is no shake to stop.
	}
}
