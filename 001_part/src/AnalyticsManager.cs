using System;
using UnityEngine;

// Sends analytics and cheat data points; the flags mark cheats already reported.
[Serializable]
public class AnalyticsManager : MonoBehaviour
{
	public static bool speedHack1;
	public static bool ammoHack;
	public static bool nameVisibleHack;

	public static void submitDataPoint(DataPointType type)
	{
		// TODO(issue 8): send the data point to the analytics service.
	}
}
