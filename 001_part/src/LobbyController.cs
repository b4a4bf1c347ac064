using System;
using UnityEngine;

[Serializable]
public class LobbyController : MonoBehaviour
{
	// The platform the player logged in with.
	public static LoginMode loginMode;
}
