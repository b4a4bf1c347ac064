using System;
using UnityEngine;

// A capture zone of the Territories game mode.
[Serializable]
public class ControlPoint : ObjectiveObject
{
	// The localisation key of the point's name.
	public string captureName;

	// After the player entered or left a vehicle: the player counts for the zones whose area holds the body, on foot.
	public static void evaluateAll(PlayerController player)
	{
		int id = player.networkPlayerScript.playerID;
		foreach (ControlPoint point in FindObjectsOfType(typeof(ControlPoint)))
		{
			point.unregisterPlayer(id);
			Collider area = point.GetComponent<Collider>();
			if (!player.operable && area && area.bounds.Contains(player.theCharacter.transform.position)) point.registrations[player.teamID].Add(id);
		}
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
