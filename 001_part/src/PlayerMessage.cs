using System;

// A chat line shown in a bubble over a player's head.
[Serializable]
public class PlayerMessage
{
	public float timer;
	public string message;
}
