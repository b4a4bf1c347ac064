/*
 * Forwards a button click to one listener picked by paramType, passing the stored value of that
 * type, the button itself or this game object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIButtonEvent : MonoBehaviour
{
	public int intValue;

	public float floatValue;

	public string stringValue;

	public UnityEngine.UI.Button button;

	public ButtonParamType paramType;

	public Action emptyListener;

	public Action<int> intListener;

	public Action<float> floatListener;

	public Action<string> stringListener;

	public Action<UnityEngine.UI.Button> buttonListener;

	public Action<GameObject> gameObjectListener;

	public UIButtonEvent() {}

	/// <summary>
	/// Only the listener matching paramType is invoked; any other enum value does nothing.
	/// </summary>
	public virtual void OnClick()
	{
		switch (this.paramType)
		{
		case ButtonParamType.Empty:
			this.emptyListener();
			return;
		case ButtonParamType.Int:
			this.intListener(this.intValue);
			return;
		case ButtonParamType.Float:
			this.floatListener(this.floatValue);
			return;
		case ButtonParamType.String:
			this.stringListener(this.stringValue);
			return;
		case ButtonParamType.Button:
			this.buttonListener(this.button);
			return;
		case ButtonParamType.GameObject:
			this.gameObjectListener(gameObject);
			return;
		default:
			return;
		}
	}
}
