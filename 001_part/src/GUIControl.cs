using System;
using UnityEngine;

/// <summary>
/// Base of the menus' IMGUI controls. screenAnchor is the control's rect in fractions of its
/// parent's rect (of the screen for a control without a parent).
/// </summary>
[Serializable]
public class GUIControl
{
	public static GUISkin TheSkin;

	// The screen centre, and the screen's size over the reference resolution.
	public static Vector2 halfScreen;
	public static Vector2 screenRatio = Vector2.one;

	// The colour of each item rarity: common, uncommon, rare, epic, legendary.
	public static Color[] itemQualityColors = new Color[] { Color.white, new Color(0.3f, 0.9f, 0.3f, 1f), new Color(0.3f, 0.5f, 1f, 1f), new Color(0.7f, 0.3f, 0.9f, 1f), new Color(1f, 0.6f, 0.1f, 1f) };

	private static int lastID;

	[NonSerialized]
	public int id;

	public Rect screenAnchor;

	[NonSerialized]
	public GUIControl parent;

	[NonSerialized]
	public float alpha = 1f;

	public virtual void Init()
	{
		this.id = ++GUIControl.lastID;
	}

	public virtual Rect GetAlignedPos()
	{
		Rect parentRect = (this.parent != null) ? this.parent.GetAlignedPos() : new Rect(0f, 0f, Screen.width, Screen.height);
		return new Rect(parentRect.x + this.screenAnchor.x * parentRect.width, parentRect.y + this.screenAnchor.y * parentRect.height, this.screenAnchor.width * parentRect.width, this.screenAnchor.height * parentRect.height);
	}

	public virtual void Alpha(float a)
	{
		this.alpha = a;
	}

	public virtual void Draw()
	{
	}
}
