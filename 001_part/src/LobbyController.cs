using System;
using UnityEngine;

[Serializable]
public class LobbyController : MonoBehaviour
{
	public static LoginMode loginMode;
	public LoginMode defaultLoginMode;
}
