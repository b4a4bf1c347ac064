using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A control that lays out and draws its children inside its own rect.
/// </summary>
[Serializable]
public class ControlGroup : GUIControl
{
	private List<GUIControl> children = new List<GUIControl>();

	public virtual void AddChild(GUIControl c)
	{
		c.parent = this;
		this.children.Add(c);
	}

	public override void Alpha(float a)
	{
		this.alpha = a;
		for (int i = 0; i < this.children.Count; i++)
		{
			this.children[i].Alpha(a);
		}
	}

	public override void Draw()
	{
		for (int i = 0; i < this.children.Count; i++)
		{
			this.children[i].Draw();
		}
	}
}
