using System;
using UnityEngine;

// The player's friends, clan and private chat.
[Serializable]
public class SocialController : MonoBehaviour
{
	// The name of the private-chat partner; null when none.
	public static string privateChatUser;

	public static string getPrivateChatUser()
	{
		return privateChatUser;
	}

	public static bool hasClan()
	{
		return ClientScript.clanName != string.Empty;
	}
}
