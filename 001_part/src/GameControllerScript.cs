using UnityEngine;

public class GameControllerScript : MonoBehaviour
{
	public static bool cursorVisible;
}
