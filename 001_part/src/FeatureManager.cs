using System;
using UnityEngine;

// Switches optional features on and off.
[Serializable]
public class FeatureManager : MonoBehaviour
{
	public static bool achievements = true;
}
