using System;
using UnityEngine;

// A deployed parachute on a character.
[Serializable]
public class Parachute : MonoBehaviour
{
	public DeployableObject deployableObject;
}
