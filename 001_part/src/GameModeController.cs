using System;
using UnityEngine;

// The running game mode; round is 0-based.
[Serializable]
public class GameModeController : MonoBehaviour
{
	public static int round;

	public GameMode gameMode;

	public virtual int getScoreLimit()
	{
		return gameMode.maxScore;
	}
}
