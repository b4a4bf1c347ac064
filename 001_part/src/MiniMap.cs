using System;
using UnityEngine;

// The level's minimap: its world bounds and rough rotation.
[Serializable]
public class MiniMap : MonoBehaviour
{
	public static Bounds mapBounds;
	// In degrees; 90-180 and 270-360 rotate the large map.
	public static float roughMapRotation;
}
