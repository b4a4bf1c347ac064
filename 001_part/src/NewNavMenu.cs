using System;
using UnityEngine;

/// <summary>
/// The main navigation menu. Its controls put the tooltip of the hovered one in currentTooltip.
/// </summary>
[Serializable]
public class NewNavMenu : MonoBehaviour
{
	public ControlGroup bottomArea;

	[NonSerialized]
	public string currentTooltip = string.Empty;

	/// <summary>
	/// Draws the current tooltip in a box just above the mouse pointer.
	/// </summary>
	public virtual void DrawCurrentTooltip()
	{
		if (this.currentTooltip == string.Empty)
		{
			return;
		}
		Vector2 size = GUI.skin.box.CalcSize(new GUIContent(this.currentTooltip));
		GUI.color = Color.white;
		GUI.Box(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y - size.y, size.x, size.y), this.currentTooltip);
	}
}
