using System;
using System.Collections.Generic;
using UnityEngine;

// A map objective. A capture point (tagName "CapturePoint...") is taken by a team alone in its zone: once a second
// its timer (slot 3 blue, slot 4 red) first drains the other team's, which neutralises the point when it was theirs,
// then fills its own up to the completion time, which captures it.
[Serializable]
public class ObjectiveObject : MonoBehaviour
{
	public string tagName;
	public int id;
	// The player who captured the objective, and the one who neutralised it.
	[NonSerialized]
	public int playerActivated = -1;
	[NonSerialized]
	public int playerCancelled = -1;
	// 0 neutral, 4 blue owned, 5 red owned.
	[NonSerialized]
	public int state;
	// The replicated value slots.
	[NonSerialized]
	public int[] values = new int[5];
	// The ids of the players inside the zone, by team (0 blue, 1 red).
	[NonSerialized]
	public List<int>[] registrations = { new List<int>(), new List<int>() };
	private float nextTick;

	// The server, each frame.
	public virtual void OnUpdate()
	{
		if (Time.time < nextTick) return;
		nextTick = Time.time + 1f;
		int team = registrations[0].Count > 0 ? 0 : 1;
		int other = 1 - team;
		if (registrations[team].Count == 0 || registrations[other].Count > 0) return;
		if (values[3 + other] > 0)
		{
			values[3 + other]--;
			if (values[3 + other] == 0 && state == 4 + other)
			{
				playerCancelled = registrations[team][0];
				GameControllerScript.gameModeController.mode.OnObjectiveCancelled(this);
			}
		}
		else if (state != 4 + team && ++values[3 + team] >= ObjectiveBased_GameMode.completionTime)
		{
			playerActivated = registrations[team][0];
			GameControllerScript.gameModeController.mode.OnObjectiveActivated(this);
		}
	}

	public virtual void setValue(int slot, int value)
	{
		values[slot] = value;
	}

	public virtual void setState(int state)
	{
		this.state = state;
	}

	public virtual int[] getRegistrationList(int team)
	{
		return registrations[team].ToArray();
	}
}
