/*
 * Collects per-match counters: fixed stats for kills and deaths, shot and objective tallies, and
 * open-ended special stats and rewards. Special stats and rewards are StatItems stored in
 * hashtables keyed by name. Each log call creates the entry on first use, then adds one to its
 * count and adds to its xp and honors totals.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class MatchStats
{
	public StatItem kills;
	public StatItem deaths;
	public StatItem headshots;
	public StatItem meleeKills;
	public StatItem explosiveKills;
	
	public int shotsFired;
	public int shotsHit;
	
	public int objectivesActivated;
	public int objectivesCompleted;
	public int objectivesFailed;
	public int objectivesDeactivated;
	public int objectivesCancelled;

	public Hashtable specialStats;
	public Hashtable rewards;
	
	public MatchStats()
	{
		specialStats = new Hashtable();
		rewards = new Hashtable();
		
		kills = new StatItem("Kills");
		deaths = new StatItem("Deaths");
		headshots = new StatItem("Headshots");
		meleeKills = new StatItem("Melee Kills");
		explosiveKills = new StatItem("Explosive Kills");
	}
	
	public virtual void logStat(string name, int xp, int honors)
	{
		StatItem stat = null;
		// An entry stored under the name that is not a StatItem becomes null here, gets logged and
		// is left unchanged.
		if (specialStats.Contains(name))
			stat = specialStats[name] as StatItem;
		else
		{
			stat = new StatItem(name);
			specialStats.Add(name, stat);
		}
		
		if (stat == null)
		{
			LogMgr.LogError("Failed to log stat: " + name);
			return;
		}
		
		stat.count ++;
		stat.xp += xp;
		stat.honors += honors;
		
		specialStats[name] = stat;
	}
	
	/// <summary>
	/// Works like logStat on the rewards table; e.g. logging "Win" twice with 10 xp each gives
	/// count 2 and xp 20.
	/// </summary>
	public virtual void logReward(string name, int xp, int honors)
	{
		StatItem stat = null;

		if (rewards.Contains(name))
			stat = rewards[name] as StatItem;
		else
		{
			stat = new StatItem(name);
			rewards.Add(name, stat);
		}

		stat.count++;
		stat.xp += xp;
		stat.honors += honors;

		rewards[name] = stat;	
	}

	public virtual void reset()
	{		
		// Resetting is left to ClientScript rather than clearing the fields here.
		ClientScript.theInstance.resetMatchStats();
	}
}
