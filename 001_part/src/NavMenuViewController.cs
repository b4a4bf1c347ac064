using System;
using UnityEngine;

[Serializable]
public class NavMenuViewController : MonoBehaviour
{
	/// <summary>
	/// Set while a match is open.
	/// </summary>
	public static bool inMatch;

	public static bool IsInMatch()
	{
		return NavMenuViewController.inMatch;
	}
}
