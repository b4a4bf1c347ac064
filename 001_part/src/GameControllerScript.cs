using System;
using UnityEngine;

[Serializable]
public class GameControllerScript : MonoBehaviour
{
	public static GameControllerScript theInstance;

	// The player being controlled or viewed here; may be null.
	public static PlayerController thePlayerController;
	// The same HUD as HUDController.instance, set when it wakes.
	public static HUDController theHudController;
	public static GameModeController gameModeController;
	public static bool cursorVisible;
	public static bool allowMouseInput = true;
	public static bool allowKeyInput = true;
	public static bool allowFiring = true;
	public static bool gameMenuVisible;
	// The large map is open.
	public static bool showMap;
	public static bool hasRadar;
	// Stands for "no world position".
	public static Vector3 nullPosition = new Vector3(-5000f, -5000f, -5000f);

	public Font defaultFont;
	public Transform features;
	public LayerMask exitVehicleIgnoreMask;
	public LayerMask deployIgnoreMask;
	public LayerMask targetPointIgnoreMask;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public static bool getGameMenuVisible()
	{
		return gameMenuVisible;
	}

	public static void printMessage(string text, Color color)
	{
		theHudController.printMessage(text, color);
	}

	public static void setView(PlayerController player)
	{
		// TODO(issue 8): null clears the view; a player becomes thePlayerController and the camera view is rebuilt for it.
	}
}
