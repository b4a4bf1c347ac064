using System;

// The definition of a game mode: teams (more than 1 is a team game), rounds, the winning score and the match length in seconds.
[Serializable]
public class GameMode
{
	public int teams;
	public int rounds = 1;
	public int maxScore;
	public int timeLimit;
}
