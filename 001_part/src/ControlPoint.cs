using System;
using UnityEngine;

// A capture zone of the Territories game mode.
[Serializable]
public class ControlPoint : MonoBehaviour
{
	public static void evaluateAll(PlayerController player)
	{
		// TODO(issue 8): recheck which capture zones the player is in (after entering or leaving a vehicle).
	}
}
