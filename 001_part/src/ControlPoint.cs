using System;
using UnityEngine;

// A capture zone of the Territories game mode.
[Serializable]
public class ControlPoint : ObjectiveObject
{
	// The localisation key of the point's name.
	public string captureName;

	public static void evaluateAll(PlayerController player)
	{
		// TODO(issue 8): recheck which capture zones the player is in (after entering or leaving a vehicle).
	}

	// A client: a player in the zone died, so the zone no longer counts that player.
	public virtual void playerDied(PlayerController pc)
	{
		unregisterPlayer(pc.networkPlayerScript.playerID);
	}

	// The server: a dead or leaving player no longer counts toward a capture.
	public virtual void unregisterPlayer(int playerID)
	{
		registrations[0].Remove(playerID);
		registrations[1].Remove(playerID);
	}
}
