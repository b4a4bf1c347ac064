using System;
using UnityEngine;

/// <summary>
/// The options menu view. Only the selected key-binding preset is held here so far.
/// </summary>
[Serializable]
public class SettingsGUI : MonoBehaviour
{
	// The index of the key-binding preset that InputMapper.LoadConfig loads.
	public int currentKeyConfig;
}
