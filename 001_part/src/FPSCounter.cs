using System;
using UnityEngine;

// Measures the frame rate; infoText is the stats line, changed marks a new one this frame.
[Serializable]
public class FPSCounter : MonoBehaviour
{
	public static bool changed;
	public static string infoText = string.Empty;
	private int frames;
	private float nextTime;

	public virtual void Start()
	{
		nextTime = Time.time + 1f;
	}

	// The frames counted over each second.
	public virtual void Update()
	{
		frames++;
		changed = Time.time >= nextTime;
		if (!changed) return;
		infoText = "FPS: " + frames;
		frames = 0;
		nextTime = Time.time + 1f;
	}
}
