using System;
using UnityEngine;

// A firing-range target, under an object named "Target"; its score counts the hits it took.
[Serializable]
public class TargetScript : MonoBehaviour
{
	[NonSerialized]
	public int score;

	public virtual void ApplyScore()
	{
		score++;
	}
}
