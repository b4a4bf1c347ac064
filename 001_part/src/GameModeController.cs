using System;
using UnityEngine;

// The running game mode; round is 0-based. It drives the mode: wake, begin, each frame until the match ends,
// and players dying or leaving.
[Serializable]
public class GameModeController : MonoBehaviour
{
	public static int round;
	// All objectives in the map.
	public static ObjectiveObject[] objectives = new ObjectiveObject[0];

	public GameMode gameMode;
	// None in a match without objectives, such as a deathmatch.
	public ObjectiveBased_GameMode mode;

	public virtual void Awake()
	{
		GameControllerScript.gameModeController = this;
		objectives = FindObjectsOfType<ObjectiveObject>();
		if (!mode) return;
		mode.gameMode = gameMode;
		mode.OnMatchAwake();
	}

	public virtual void Start()
	{
		if (!mode) return;
		mode.beginTime = Time.time;
		mode.OnMatchBegin();
	}

	public virtual void Update()
	{
		if (mode && !ClientScript.gameEnded) mode.OnUpdate();
	}

	// The network code: a player died (left false) or left the match, before the player's objects go.
	public virtual void OnDestroyPlayer(int playerID, bool left)
	{
		if (mode) mode.OnDestroyPlayer(playerID, left);
	}

	public virtual int getScoreLimit()
	{
		return gameMode.maxScore;
	}
}
