using System;
using UnityEngine;

// A floating XP/honour reward at a world position.
[Serializable]
public class RewardMessage
{
	public string text;
	public int xp;
	public int honors;
	public Vector3 position;

	public RewardMessage(string text, int xp, int honors, Vector3 position)
	{
		this.text = text;
		this.xp = xp;
		this.honors = honors;
		this.position = position;
	}
}
