using System;
using UnityEngine;

// One row of the mission tracker. states: 0 open, 1 done, 2 failed.
[Serializable]
public class MissionInfo
{
	public int achievementID;
	public string name;
	public string[] objectives;
	public Color[] objectiveColors;
	public int[] states;
}
