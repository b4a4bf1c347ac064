/*
 * A named counter with xp and honors totals that MatchStats accumulates per occurrence.
 */
using UnityEngine;

[System.Serializable]
public class StatItem
{
	public string name;
	public int xp;
	public int honors;
	public int count;
	
	public StatItem(string name)
	{
		this.name = name;
	}
}
