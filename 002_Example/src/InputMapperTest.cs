/*
 * Test harness for InputMapper: on start it deletes stored keybindings and loads configuration 0,
 * then logs each frame that InputMapper reports "Run Forward". With polling on, Update takes the
 * key captured in OnGUI and logs any of twenty joystick axes that read nonzero. The OnGUI buttons
 * save the bindings as JSON under the current config name, reload them, or reset to configuration
 * 0.
 */
using UnityEngine;

public class InputMapperTest : MonoBehaviour
{
	private KeyCode lastKey;

	private string lastKeyName;

	private float axisValue;

	private string axisValueName;

	private KeyCode tempKeyDown;

	public bool polling;

	private string[] joyAxes = new string[20]
	{
		"j0", "j1", "j2", "j3", "j4", "j5", "j6", "j7", "j8", "j9",
		"j10", "j11", "j12", "j13", "j14", "j15", "j16", "j17", "j18", "j19"
	};

	private KeyCode[] joyKeys = new KeyCode[20];

	private void Start()
	{
		if (PlayerPrefs2.HasKey("keybindings"))
		{
			PlayerPrefs2.DeleteKey("keybindings");
		}
		InputMapper.LoadConfig(0);
		lastKey = tempKeyDown = KeyCode.None;
		// This caches twenty consecutive joystick button codes, from JoystickButton0 on.
		for (int i = 0; i < 20; i++)
		{
			joyKeys[i] = KeyCode.JoystickButton0 + i;
		}
		axisValueName = string.Empty;
		string[] joystickNames = Input.GetJoystickNames();
		for (int j = 0; j < joystickNames.Length; j++)
		{
			LogMgr.Log("joystick " + joystickNames[j] + " connected");
		}
	}

	private void Update()
	{
		if (InputMapper.GetKey("Run Forward"))
		{
			LogMgr.Log("F!");
		}
		if (!polling)
		{
			return;
		}
		// OnGUI only records the key; Update turns it into lastKeyName and returns here, so axes
		// are skipped that frame.
		if (tempKeyDown != KeyCode.None)
		{
			lastKey = tempKeyDown;
			lastKeyName = lastKey.ToString();
			tempKeyDown = KeyCode.None;
			return;
		}
		for (int i = 0; i < joyAxes.Length; i++)
		{
			if (Input.GetAxis(joyAxes[i]) != 0f)
			{
				LogMgr.Log("Joy axis " + i);
			}
		}
	}

	private void OnGUI()
	{
		if (GUILayout.Button("Save"))
		{
			string value = InputMapper.SaveBindingsToJSON();
			PlayerPrefs2.SetString(InputMapper.currentConfigName, value);
		}
		if (GUILayout.Button("Load"))
		{
			string saved = PlayerPrefs2.GetString(InputMapper.currentConfigName, string.Empty);
			// An empty string means nothing was saved, so the current bindings stay.
			if (saved != string.Empty)
			{
				InputMapper.LoadBindingsFromJSON(saved);
			}
		}
		if (GUILayout.Button("Reset"))
		{
			InputMapper.LoadConfig(0);
		}
		GUILayout.Label(lastKeyName);
		GUILayout.Box(axisValueName);
		Event current = Event.current;
		if (current.type == EventType.KeyDown)
		{
			// The key is held until the next Update with polling on copies and clears it.
			tempKeyDown = current.keyCode;
		}
	}
}
