using System;
using UnityEngine;

// Measures frame rate and ping; infoText is the stats line, changed marks a new one this frame.
[Serializable]
public class FPSCounter : MonoBehaviour
{
	public static bool changed;
	public static string infoText = string.Empty;
}
