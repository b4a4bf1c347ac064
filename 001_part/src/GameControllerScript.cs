using System;
using UnityEngine;

[Serializable]
public class GameControllerScript : MonoBehaviour
{
	public Font defaultFont;
	public Transform features;
}
