using System;
using UnityEngine;

/// <summary>
/// The options menu view; it holds the selected key-binding preset.
/// </summary>
[Serializable]
public class SettingsGUI : MonoBehaviour
{
	// The index of the key-binding preset that InputMapper.LoadConfig loads.
	public int currentKeyConfig;
}
