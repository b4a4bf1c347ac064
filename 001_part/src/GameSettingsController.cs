using System;
using System.Globalization;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Holds the player's options. saveGameSettings stores them through PlayerPrefs2 and Awake reads
/// them back when the game starts; each option not saved yet keeps its default below.
/// </summary>
[Serializable]
public class GameSettingsController : MonoBehaviour
{
	public static GameSettingsController theInstance;

	// 0 x 0 means no resolution was chosen yet.
	public static int resolutionWidthSetting;
	public static int resolutionHeightSetting;

	// The video defaults are quality preset 1.
	public static int qualityMode = 1;
	public static int qualitySetting = 1;
	public static int antiAliasing;
	public static bool motionBlur;
	public static bool damageBlur = true;
	public static bool bloom;
	public static bool depthOfField;
	public static bool colorEffect = true;
	public static bool ambientOcclusion;

	// The ambient occlusion in use: a network client cannot turn it on.
	public static bool ambientOcclusion2;

	// Percent of the farthest distance.
	public static int shadowDistance = 40;
	public static int clippingDistance = 70;
	public static bool bloodlust = true;

	public static float mouseSensitivity = 0.7f;
	public static bool inverseLook;
	public static bool inverseFlight = true;
	public static bool hideChat;
	public static bool hideHUD;
	public static bool rotateMinimap = true;
	public static bool displayFPS;
	public static bool missionTracking;
	public static float hudScale = 1f;
	public static bool holdAimKey;
	// The selected item-bar slot, 19-25.
	public static int currentSlot = 19;

	public static bool musicOn = true;
	public static bool audioOn = true;
	// Percent.
	public static int musicVolume = 50;
	public static int audioVolume = 50;

	private const float maxShadowDistance = 150f;
	private const float maxClippingDistance = 2000f;

	public virtual void Awake()
	{
		theInstance = this;
		resolutionWidthSetting = PlayerPrefs2.GetInt("resolutionWidthSetting", resolutionWidthSetting);
		resolutionHeightSetting = PlayerPrefs2.GetInt("resolutionHeightSetting", resolutionHeightSetting);
		qualityMode = PlayerPrefs2.GetInt("qualityMode", qualityMode);
		qualitySetting = PlayerPrefs2.GetInt("qualitySetting", qualitySetting);
		antiAliasing = PlayerPrefs2.GetInt("antiAliasing", antiAliasing);
		motionBlur = PlayerPrefs2.GetInt("motionBlur", motionBlur ? 1 : 0) == 1;
		damageBlur = PlayerPrefs2.GetInt("damageBlur", damageBlur ? 1 : 0) == 1;
		bloom = PlayerPrefs2.GetInt("bloom", bloom ? 1 : 0) == 1;
		depthOfField = PlayerPrefs2.GetInt("depthOfField", depthOfField ? 1 : 0) == 1;
		colorEffect = PlayerPrefs2.GetInt("colorEffect", colorEffect ? 1 : 0) == 1;
		ambientOcclusion = PlayerPrefs2.GetInt("ambientOcclusion", ambientOcclusion ? 1 : 0) == 1;
		// Nothing is connected yet at the start.
		ambientOcclusion2 = ambientOcclusion;
		shadowDistance = PlayerPrefs2.GetInt("shadowDistance", shadowDistance);
		clippingDistance = PlayerPrefs2.GetInt("clippingDistance", clippingDistance);
		bloodlust = PlayerPrefs2.GetInt("bloodlust", bloodlust ? 1 : 0) == 1;
		mouseSensitivity = float.Parse(PlayerPrefs2.GetString("mouseSensitivity", mouseSensitivity.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		inverseLook = PlayerPrefs2.GetInt("inverseLook", inverseLook ? 1 : 0) == 1;
		inverseFlight = PlayerPrefs2.GetInt("inverseFlight", inverseFlight ? 1 : 0) == 1;
		hideChat = PlayerPrefs2.GetInt("hideChat", hideChat ? 1 : 0) == 1;
		hideHUD = PlayerPrefs2.GetInt("hideHUD", hideHUD ? 1 : 0) == 1;
		rotateMinimap = PlayerPrefs2.GetInt("rotateMinimap", rotateMinimap ? 1 : 0) == 1;
		displayFPS = PlayerPrefs2.GetInt("displayFPS", displayFPS ? 1 : 0) == 1;
		missionTracking = PlayerPrefs2.GetInt("missionTracking", missionTracking ? 1 : 0) == 1;
		hudScale = float.Parse(PlayerPrefs2.GetString("hudScale", hudScale.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
		holdAimKey = PlayerPrefs2.GetInt("holdAimKey", holdAimKey ? 1 : 0) == 1;
		musicOn = PlayerPrefs2.GetInt("musicOn", musicOn ? 1 : 0) == 1;
		audioOn = PlayerPrefs2.GetInt("audioOn", audioOn ? 1 : 0) == 1;
		musicVolume = PlayerPrefs2.GetInt("musicVolume", musicVolume);
		audioVolume = PlayerPrefs2.GetInt("audioVolume", audioVolume);
		// The chosen key preset, with the bindings saved for it.
		InputMapper.LoadConfig(PlayerPrefs2.GetInt("curkeyconfig", 0));
		string bindings = PlayerPrefs2.GetString(InputMapper.currentConfigName, string.Empty);
		if (bindings != string.Empty)
		{
			InputMapper.LoadBindingsFromJSON(bindings);
		}
	}

	public virtual void saveGameSettings()
	{
		PlayerPrefs2.SetInt("resolutionWidthSetting", resolutionWidthSetting);
		PlayerPrefs2.SetInt("resolutionHeightSetting", resolutionHeightSetting);
		PlayerPrefs2.SetInt("qualityMode", qualityMode);
		PlayerPrefs2.SetInt("qualitySetting", qualitySetting);
		PlayerPrefs2.SetInt("antiAliasing", antiAliasing);
		PlayerPrefs2.SetInt("motionBlur", motionBlur ? 1 : 0);
		PlayerPrefs2.SetInt("damageBlur", damageBlur ? 1 : 0);
		PlayerPrefs2.SetInt("bloom", bloom ? 1 : 0);
		PlayerPrefs2.SetInt("depthOfField", depthOfField ? 1 : 0);
		PlayerPrefs2.SetInt("colorEffect", colorEffect ? 1 : 0);
		PlayerPrefs2.SetInt("ambientOcclusion", ambientOcclusion ? 1 : 0);
		PlayerPrefs2.SetInt("shadowDistance", shadowDistance);
		PlayerPrefs2.SetInt("clippingDistance", clippingDistance);
		PlayerPrefs2.SetInt("bloodlust", bloodlust ? 1 : 0);
		PlayerPrefs2.SetString("mouseSensitivity", mouseSensitivity.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs2.SetInt("inverseLook", inverseLook ? 1 : 0);
		PlayerPrefs2.SetInt("inverseFlight", inverseFlight ? 1 : 0);
		PlayerPrefs2.SetInt("hideChat", hideChat ? 1 : 0);
		PlayerPrefs2.SetInt("hideHUD", hideHUD ? 1 : 0);
		PlayerPrefs2.SetInt("rotateMinimap", rotateMinimap ? 1 : 0);
		PlayerPrefs2.SetInt("displayFPS", displayFPS ? 1 : 0);
		PlayerPrefs2.SetInt("missionTracking", missionTracking ? 1 : 0);
		PlayerPrefs2.SetString("hudScale", hudScale.ToString(CultureInfo.InvariantCulture));
		PlayerPrefs2.SetInt("holdAimKey", holdAimKey ? 1 : 0);
		PlayerPrefs2.SetInt("musicOn", musicOn ? 1 : 0);
		PlayerPrefs2.SetInt("audioOn", audioOn ? 1 : 0);
		PlayerPrefs2.SetInt("musicVolume", musicVolume);
		PlayerPrefs2.SetInt("audioVolume", audioVolume);
		PlayerPrefs.Save();
		// The HUD takes the saved key labels, chat, FPS line and scale at once.
		if (HUDController.instance != null) HUDController.instance.OnSaveSettings();
	}

	public static void setResolution(bool fullscreen)
	{
		Screen.SetResolution(resolutionWidthSetting, resolutionHeightSetting, fullscreen);
	}

	/// <summary>
	/// Sets the effects to those of the quality preset with this texture quality.
	/// </summary>
	public static void matchQualityOptions()
	{
		antiAliasing = qualitySetting >= 2 ? 1 : 0;
		motionBlur = false;
		damageBlur = qualitySetting >= 1;
		bloom = qualitySetting >= 2;
		depthOfField = qualitySetting >= 2;
		ambientOcclusion = qualitySetting >= 3;
	}

	/// <summary>
	/// Applies the video settings to the engine's quality settings and to the main camera.
	/// </summary>
	public static void setQuality()
	{
		// Texture quality 3 is full size; each step down halves the textures.
		QualitySettings.masterTextureLimit = 3 - qualitySetting;
		// Anti-aliasing on is 4x multisampling.
		QualitySettings.antiAliasing = antiAliasing * 4;
		QualitySettings.shadowDistance = shadowDistance * maxShadowDistance / 100f;
		CameraControllerScript.theInstance.mainCamera.farClipPlane = clippingDistance * maxClippingDistance / 100f;
		CameraControllerScript.theInstance.GetComponent<ColorCorrectionCurves>().enabled = colorEffect;
	}

	public static void updateObjectQuality(GameObject spawnedObject)
	{
		// The quality settings act through the engine's quality settings and the camera (setQuality); a spawned
		// object carries none of its own.
	}
}
