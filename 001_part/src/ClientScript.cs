using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ClientScript : MonoBehaviour
{
	public static ClientScript theInstance;

	/// <summary>
	/// The player's clan; empty when not in one.
	/// </summary>
	public static string clanName = string.Empty;

	// The local player: ids (the game's and the server's), session, name, class and team (-1 none).
	public static int playerID = -1;
	public static int serverID = -1;
	public static int sessionID;
	public static int userID;
	public static string playerName = string.Empty;
	public static int infantryClass;
	public static int teamID = -1;
	public static Player player;

	// The match: the players by player id, the network objects by network id, teams (0 is free-for-all) and scores.
	public static Player[] players = new Player[0];
	public static Dictionary<int, DynamicObject> dynamicObjects = new Dictionary<int, DynamicObject>();
	public static int mapID;
	public static int gameType;
	public static int teamCount;
	public static int[] teamScore = new int[0];
	// -1 means none; opponent names "" or "_P" mean none.
	public static int defendingTeam = -1;
	public static string opponent1 = string.Empty;
	public static string opponent2 = string.Empty;
	// A player id in free-for-all, a team index with teams; -1 none.
	public static int leader = -1;
	public static bool allowKillInBaseCamp;
	public static bool gameStarted;
	public static bool gameEnded;
	public static bool lateJoiner;
	public static bool isGameRanked;
	public static MatchStats matchStats = new MatchStats();

	// The real XP total, and the XP shown, which counts up to it.
	public static int xp;
	public static int currentxp;

	// The prefab that checks a deployable's footprint.
	public DeployZone deployZone;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public static bool getGameStarted()
	{
		return gameStarted;
	}

	public static bool getLateJoiner()
	{
		return lateJoiner;
	}

	// The local player has a player object in the match.
	public static bool playerIsInGame()
	{
		return player != null && player.networkPlayerController != null;
	}

	// m:ss
	public static string formatTime(int seconds)
	{
		return seconds / 60 + ":" + (seconds % 60).ToString("D2");
	}

	// After a clan name changed: each player in the match is marked as in the local player's clan or not.
	public static void updateInGamePlayers()
	{
		foreach (Player p in players)
			if (p != null && p.networkPlayerController)
				p.isClan = clanName != string.Empty && p.networkPlayerController.GetComponent<PlayerController>().clanName == clanName;
	}

	// The seconds left of the game mode's time limit.
	public virtual float getTimeRemaining()
	{
		GameModeController controller = GameControllerScript.gameModeController;
		return controller && controller.mode ? Mathf.Max(0f, controller.gameMode.timeLimit - (Time.time - controller.mode.beginTime)) : 0f;
	}

	public virtual void updateAntiHack()
	{
		// Nothing in this client keeps a signed copy of the XP, so there is nothing to sign again.
	}

	public virtual void specialMessage(string text)
	{
		HUDController.instance.printMessage(text);
	}

	public virtual void resetMatchStats()
	{
		matchStats = new MatchStats();
	}
}
