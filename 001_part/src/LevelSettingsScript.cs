using System;
using UnityEngine;

// The level's settings; beyond the fog distance (+25) nothing is marked as a target.
[Serializable]
public class LevelSettingsScript : MonoBehaviour
{
	public static float theFogDistance = 500f;
}
