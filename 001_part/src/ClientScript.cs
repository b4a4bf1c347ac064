using System;
using UnityEngine;

[Serializable]
public class ClientScript : MonoBehaviour
{
	/// <summary>
	/// The player's clan; empty when not in one.
	/// </summary>
	public static string clanName = string.Empty;
}
