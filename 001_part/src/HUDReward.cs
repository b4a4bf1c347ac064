using System;
using UnityEngine;

// One reward popup: its lines, their colours, the icon and how long it shows.
[Serializable]
public class HUDReward
{
	public string[] text;
	public Color[] textColors;
	public float timer;
	public Texture2D image;
	// Draw the icon without a frame (badges).
	public bool noBackground;
	// The icon is in an atlas at coords.
	public bool packed;
	public Rect coords;
	public Vector2 aspect;
	public bool useAspect;

	public HUDReward(int lineCount)
	{
		text = new string[lineCount];
		textColors = new Color[lineCount];
	}
}
