using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The base of the objective game modes. GameModeController calls the On* members; the base keeps the match's named
// state counters and hands out team and player score, captures, rewards and the winner.
[Serializable]
public class ObjectiveBased_GameMode : MonoBehaviour
{
	// The capture duration in seconds, written into the objectives' timer slots.
	public static float completionTime;

	// The controller's game mode definition.
	[NonSerialized]
	public GameMode gameMode;
	// When the match began (Time.time).
	[NonSerialized]
	public float beginTime;

	private Dictionary<string, int> states = new Dictionary<string, int>();

	public virtual void OnMatchAwake() { }
	public virtual void OnMatchBegin() { }
	public virtual void OnRoundBegin() { }
	public virtual void OnRoundEnd(int winner) { }
	public virtual void OnMatchEnd(int winner) { }
	public virtual void OnUpdate() { }
	public virtual void OnObjectiveActivated(ObjectiveObject o) { }
	public virtual void OnObjectiveCancelled(ObjectiveObject o) { }
	public virtual void OnObjectiveCompleted(ObjectiveObject o) { }
	public virtual void OnObjectiveFailed(ObjectiveObject o) { }
	public virtual void OnObjectiveRestarted(ObjectiveObject o) { }
	public virtual void OnStateChanged(string name, int state) { }
	public virtual void OnDestroyPlayer(int playerID, bool left) { }

	// A named counter; 0 until set.
	public virtual int getState(string name)
	{
		int value;
		states.TryGetValue(name, out value);
		return value;
	}

	public virtual void setState(string name, int value)
	{
		states[name] = value;
		OnStateChanged(name, value);
	}

	public virtual void incrementState(string name)
	{
		setState(name, getState(name) + 1);
	}

	public virtual void decrementState(string name)
	{
		setState(name, getState(name) - 1);
	}

	public virtual void addScore(int team, int points)
	{
		ClientScript.teamScore[team] += points;
	}

	public virtual void addPlayerScore(int playerID, int points)
	{
		findPlayer(playerID).score += points;
	}

	// Captures and rewards reach the stats of the player they are for; this process keeps its own player's.
	public virtual void addPlayerCapture(int playerID, int count)
	{
		if (playerID == ClientScript.playerID) ClientScript.matchStats.objectivesActivated += count;
	}

	public virtual void rewardPlayer(int playerID, string reason, int xp, int honors)
	{
		if (playerID != ClientScript.playerID) return;
		ClientScript.matchStats.logReward(reason, xp, honors);
		GameControllerScript.theHudController.showReward(reason, xp, honors, GameControllerScript.nullPosition, false);
	}

	// The player id at that rank by score (0 is the top), -1 when there are fewer players.
	public virtual int getPlayerIDByScore(int rank)
	{
		Player[] ranked = ClientScript.players.Where(p => p != null).OrderByDescending(p => p.score).ToArray();
		return rank < ranked.Length ? ranked[rank].id : -1;
	}

	// The team with the highest score; -1 when teams tie for it.
	public virtual int getTopScoringTeam()
	{
		int top = -1, best = int.MinValue;
		for (int team = 0; team < ClientScript.teamScore.Length; team++)
		{
			if (ClientScript.teamScore[team] > best)
			{
				top = team;
				best = ClientScript.teamScore[team];
			}
			else if (ClientScript.teamScore[team] == best) top = -1;
		}
		return top;
	}

	public virtual bool isScoreLimit()
	{
		if (gameMode.teams == 0) return ClientScript.players.Any(p => p != null && p.score >= gameMode.maxScore);
		return ClientScript.teamScore.Any(s => s >= gameMode.maxScore);
	}

	public virtual bool isTimeExpired()
	{
		return Time.time >= beginTime + gameMode.timeLimit;
	}

	// The match ends with this winner (a team, or a player without teams), who stays the leader.
	public virtual void declareWinner(int winner)
	{
		ClientScript.leader = winner;
		ClientScript.gameEnded = true;
		OnMatchEnd(winner);
	}

	// Without teams: the top three players, the first of whom wins.
	public virtual void declareWinner(int first, int second, int third)
	{
		declareWinner(first);
	}

	public virtual Player findPlayer(int playerID)
	{
		return ClientScript.players[playerID];
	}
}
