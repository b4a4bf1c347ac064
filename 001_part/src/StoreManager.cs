using System;
using UnityEngine;

[Serializable]
public class StoreManager : MonoBehaviour
{
	public bool useEPIN;

	// The time left, as "2d 5h" or "2h 5m".
	public static string formatExpiration(float secondsLeft)
	{
		TimeSpan left = TimeSpan.FromSeconds(Mathf.Max(0f, secondsLeft));
		if (left.Days > 0)
		{
			return left.Days + "d " + left.Hours + "h";
		}
		return left.Hours + "h " + left.Minutes + "m";
	}
}
