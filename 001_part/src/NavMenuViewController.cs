using System;
using UnityEngine;

[Serializable]
public class NavMenuViewController : MonoBehaviour
{
	/// <summary>
	/// Set while a match is open.
	/// </summary>
	public static bool inMatch;

	// The menu shown over the game; None is the gameplay view.
	public static MenuState menuState;

	public static MenuState getMenuState()
	{
		return NavMenuViewController.menuState;
	}

	public static bool IsInMatch()
	{
		return NavMenuViewController.inMatch;
	}
}
