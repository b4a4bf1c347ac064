using System;
using UnityEngine;

// The vehicle-spawn menu.
[Serializable]
public class VehicleSpawnGUI : MonoBehaviour
{
	public static void DoReset()
	{
		// Nothing in this code opens the menu: there is nothing to close.
	}
}
