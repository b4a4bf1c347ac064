using System;
using UnityEngine;

// Sends analytics and cheat data points; the flags mark cheats already reported.
[Serializable]
public class AnalyticsManager : MonoBehaviour
{
	public static bool speedHack1;
	public static bool ammoHack;
	public static bool nameVisibleHack;

	// The analytics service is not part of the client: the data point goes to the log.
	public static void submitDataPoint(DataPointType type)
	{
		Debug.Log("Data point " + (int)type + " " + type);
	}
}
