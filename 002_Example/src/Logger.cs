/*
 * Shows the last five Unity log messages, each prefixed with the time since start, in a 140-pixel
 * strip along the bottom of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class Logger : MonoBehaviour
{
	private static Queue<string> queue = new Queue<string>(6);

	private void OnEnable()
	{
		Application.RegisterLogCallback(HandleLog);
	}

	private void OnDisable()
	{
		Application.RegisterLogCallback(null);
	}

	private void OnGUI()
	{
		GUILayout.BeginArea(new Rect(0f, Screen.height - 140, Screen.width, 140f));
		foreach (string item in queue)
		{
			GUILayout.Label(item);
		}
		GUILayout.EndArea();
	}

	private void HandleLog(string message, string stackTrace, LogType type)
	{
		queue.Enqueue(Time.time + " - " + message);
		// Dropping the oldest entry when a sixth arrives keeps at most five lines.
		if (queue.Count > 5)
		{
			queue.Dequeue();
		}
	}
}
