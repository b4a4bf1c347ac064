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
		foreach (ControlPoint point in FindObjectsOfType<ControlPoint>())
		{
			point.unregisterPlayer(id);
			Collider area = point.GetComponent<Collider>();
			if (!player.operable && area && area.bounds.Contains(player.theCharacter.transform.position)) point.registrations[player.teamID].Add(id);
		}
	}

	private HUDObject hudObject;

	public virtual void Awake()
	{
		hudObject = GetComponent<HUDObject>();
	}

	// The point's marker shows the running timer (the capturing or owning team's) against the capture time, and who is in.
	public virtual void Update()
	{
		if (!hudObject) return;
		int team = values[4] > 0 ? 1 : 0;
		hudObject.curTeam = values[3 + team] > 0 ? (ControllingTeam)(team + 1) : ControllingTeam.None;
		hudObject.progress = ObjectiveBased_GameMode.completionTime > 0 ? values[3 + team] / ObjectiveBased_GameMode.completionTime : 0f;
		hudObject.team1Count = registrations[0].Count;
		hudObject.team2Count = registrations[1].Count;
	}

	// A player's body entering the zone: the local player sees its progress; on the server an on-foot player counts.
	public virtual void OnTriggerEnter(Collider other)
	{
		PlayerController player = RCUtils.findPlayerControllerParent(other.transform);
		if (!player || other != player.theCharacter.controller || player.operable) return;
		if (player.networkPlayerScript.isMine()) HUDController.ShowProgress(hudObject);
		if (!NetworkFunctions.network.isServer) return;
		unregisterPlayer(player.networkPlayerScript.playerID);
		registrations[player.teamID].Add(player.networkPlayerScript.playerID);
	}

	public virtual void OnTriggerExit(Collider other)
	{
		PlayerController player = RCUtils.findPlayerControllerParent(other.transform);
		if (!player || other != player.theCharacter.controller) return;
		if (player.networkPlayerScript.isMine()) HUDController.HideProgress();
		if (NetworkFunctions.network.isServer) unregisterPlayer(player.networkPlayerScript.playerID);
	}

	// A client: a player in the zone died, so the zone no longer counts that player.
	public virtual void playerDied(PlayerController player)
	{
		unregisterPlayer(player.networkPlayerScript.playerID);
	}

	// The server: a dead or leaving player no longer counts toward a capture.
	public virtual void unregisterPlayer(int playerID)
	{
		registrations[0].Remove(playerID);
		registrations[1].Remove(playerID);
	}
}
