using System;
using UnityEngine;

/// <summary>
/// A clickable label: a click calls its action with the button itself. active marks the selected
/// tab.
/// </summary>
[Serializable]
public class Button : Label
{
	[NonSerialized]
	public bool active;

	private ButtonAction action;

	public virtual void SetAction(ButtonAction action)
	{
		this.action = action;
	}

	public override void Draw()
	{
		GUI.color = new Color(1f, 1f, 1f, this.alpha);
		if (GUI.Button(this.GetAlignedPos(), this.text) && this.action != null)
		{
			this.action(this);
		}
	}
}
