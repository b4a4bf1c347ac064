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
	// The layers a projectile or grenade hits, without and with the own player's body.
	public LayerMask projectileIgnoreMask;
	public LayerMask projectileIgnoreMaskIncludeSelf;

	public virtual void Awake()
	{
		theInstance = this;
	}

	// Each frame: the screen centre; in a match Return opens the chat and M shows or hides the large map, and game
	// keys are off while the chat is active.
	public virtual void Update()
	{
		GUIControl.halfScreen = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
		if (!theHudController || !NavMenuViewController.IsInMatch()) return;
		if (!HUDController.IsChatActive())
		{
			if (Input.GetKeyDown(KeyCode.Return) && !GameSettingsController.hideChat) theHudController.SetChatTyping(true);
			else if (Input.GetKeyDown(KeyCode.M)) showMap = !showMap;
		}
		allowKeyInput = !HUDController.IsChatActive();
	}

	public static bool getGameMenuVisible()
	{
		return gameMenuVisible;
	}

	public static void printMessage(string text, Color color)
	{
		theHudController.printMessage(text, color);
	}

	// Null takes the view down; a player becomes the viewed one: the main camera is its camera, and on foot the
	// first-person arms (own player in first person) or its body hold its gun and get the throw events.
	public static void setView(PlayerController player)
	{
		if (player == null)
		{
			if (thePlayerController) thePlayerController.theCharacter.removeView();
			thePlayerController = null;
			return;
		}
		thePlayerController = player;
		player.setPlayerCamera(CameraControllerScript.theInstance.mainCamera);
		CharacterControllerScript body = player.theCharacter;
		body.IgnoreCulling(true);
		if (player.operable)
		{
			CameraControllerScript.setTarget(player.operable.operatorTrigger.transform);
			return;
		}
		CameraControllerScript.setTarget(body.transform);
		body.theAnimationController.isCurrentView = player.getCameraPrimaryPosition();
		WeaponScript gun = body.weaponsControllerScript.currentGun;
		if (gun) gun.transform.SetParent(body.theAnimationController.isCurrentView ? FirstPersonScript.theInstance.rightGun : body.rightGun, false);
		FirstPersonScript.theInstance.setVisible(body.theAnimationController.isCurrentView);
		FirstPersonScript.gunOwner = player.weaponsControllerScript;
	}
}
