/*
 * Draws the menu's current tooltip on every GUI event from its own OnGUI.
 */
using System;
using UnityEngine;

[Serializable]
public class TooltipGUI : MonoBehaviour
{
	public NewNavMenu menuGUI;

	public TooltipGUI() {}

	public virtual void OnGUI()
	{
		this.OnDraw();
	}

	public virtual void OnDraw()
	{
		this.menuGUI.DrawCurrentTooltip();
	}
}
