using System;
using UnityEngine;

// Network interpolation of a player's body; switched off in vehicles.
[Serializable]
public class NetworkCharacter : MonoBehaviour
{
	public CharacterControllerScript theCharacterController;
}
