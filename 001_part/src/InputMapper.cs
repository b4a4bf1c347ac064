using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Maps action names to inputs: a key action to a KeyCode name, an axis action to an engine axis.
/// LoadConfig loads a numbered preset; the bindings are saved as JSON under currentConfigName.
/// </summary>
public class InputMapper
{
	// Action=input pairs. Each preset holds the keys near the movement keys; the rest are shared.
	// 0 is the default layout, 1 moves with the arrow keys.
	private static string[] presets = new string[]
	{
		"Run Forward=W,Secondary Fire=F,Reload=R,Throw=G,Perform Action=E,Cycle Camera=C,Voice Comm=V",
		"Run Forward=UpArrow,Secondary Fire=RightShift,Reload=End,Throw=PageDown,Perform Action=RightControl,Cycle Camera=Home,Voice Comm=Insert"
	};

	private static string shared = "Primary Fire=Mouse0,Aim=Mouse1,Weapon 1=Alpha1,Weapon 2=Alpha2,Weapon 3=Alpha3," +
		"Item Slot 1=Alpha4,Item Slot 2=Alpha5,Item Slot 3=Alpha6,Item Slot 4=Alpha7,Item Slot 5=Alpha8,Item Slot 6=Alpha9,Item Slot 7=Alpha0," +
		"Quick Comm 0=Keypad0,Quick Comm 1=Keypad1,Quick Comm 2=Keypad2,Quick Comm 3=Keypad3,Quick Comm 4=Keypad4," +
		"Quick Comm 5=Keypad5,Quick Comm 6=Keypad6,Quick Comm 7=Keypad7,Quick Comm 8=Keypad8,Quick Comm 9=Keypad9," +
		"AimH=Mouse X,AimV=Mouse Y,Change Weapon=Mouse ScrollWheel,Change Camera=Camera Wheel,Sniper Zoom=Mouse ScrollWheel";

	// The PlayerPrefs2 key of the loaded preset: "keybindings", then "keybindings1" and so on.
	public static string currentConfigName = "keybindings";

	private static Dictionary<string, string> bindings = new Dictionary<string, string>();

	public static void LoadConfig(int index)
	{
		currentConfigName = index == 0 ? "keybindings" : "keybindings" + index;
		bindings = new Dictionary<string, string>();
		foreach (string pair in (presets[index] + "," + shared).Split(','))
		{
			string[] parts = pair.Split('=');
			bindings[parts[0]] = parts[1];
		}
	}

	// An action with no binding is never pressed.
	public static bool GetKey(string action)
	{
		string key;
		return bindings.TryGetValue(action, out key) && Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), key));
	}

	public static bool GetKeyDown(string action)
	{
		string key;
		return bindings.TryGetValue(action, out key) && Input.GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), key));
	}

	public static bool GetKeyUp(string action)
	{
		string key;
		return bindings.TryGetValue(action, out key) && Input.GetKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), key));
	}

	public static float GetAxis(string action)
	{
		string axis;
		return bindings.TryGetValue(action, out axis) ? Input.GetAxis(axis) : 0f;
	}

	public static string SaveBindingsToJSON()
	{
		return JsonSerializer.Serialize(bindings);
	}

	public static void LoadBindingsFromJSON(string json)
	{
		bindings = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
	}
}
