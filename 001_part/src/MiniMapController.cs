using System;
using UnityEngine;

// The top-down camera that renders the minimap.
[Serializable]
public class MiniMapController : MonoBehaviour
{
	public static Camera theCamera;

	public virtual void Awake()
	{
		theCamera = GetComponent<Camera>();
	}
}
