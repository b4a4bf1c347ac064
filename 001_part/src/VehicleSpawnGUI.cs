using System;
using UnityEngine;

// The vehicle-spawn menu.
[Serializable]
public class VehicleSpawnGUI : MonoBehaviour
{
	public static void DoReset()
	{
		// TODO(issue 9): close and reset the vehicle-spawn menu (the player entered a vehicle).
	}
}
