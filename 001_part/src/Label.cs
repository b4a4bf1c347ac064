/*
 * Draws its text at the aligned position, faded by the control's alpha.
 */
using System;
using UnityEngine;

[Serializable]
public class Label : GUIControl
{
	public string text;

	public override void Draw()
	{
		GUI.color = new Color(1f, 1f, 1f, this.alpha);
		GUI.Label(this.GetAlignedPos(), this.text);
	}
}
