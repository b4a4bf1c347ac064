using System;
using UnityEngine;

/// <summary>
/// The main camera's controller. Its object carries the camera's image effects.
/// </summary>
[Serializable]
public class CameraControllerScript : MonoBehaviour
{
	public static CameraControllerScript theInstance;

	public Camera mainCamera;

	public virtual void Awake()
	{
		theInstance = this;
	}
}
