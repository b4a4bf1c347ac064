using System;
using UnityEngine;

/// <summary>
/// The lobby's social panel. tabIndex picks its page: 1 friends, 2 profile, 3 leaderboard, 4 mail,
/// 5 clan.
/// </summary>
[Serializable]
public class LobbyController : MonoBehaviour
{
	public static LoginMode loginMode;
	public LoginMode defaultLoginMode;

	public static int tabIndex;

	public static bool visible;

	public static void setVisible(bool v)
	{
		LobbyController.visible = v;
	}
}
