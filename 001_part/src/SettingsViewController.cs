/*
 * Moves game settings between the static fields of GameSettingsController and Hashtables keyed by
 * short names, grouped by an integer type: 0 video, 1 controls and display, 2 audio, 3 key
 * bindings. GetSettings fills a table from the live fields, a settings screen can edit it, and
 * ApplySettings writes it back and saves. GetQualitySettings and GetDefaultSettings build preset
 * or default tables in the same shape. Switches are stored as 1/0, and distances and volumes as
 * fractions of 100. The static methods reach the settings view through the first instance
 * registered in Awake.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SettingsViewController : MonoBehaviour
{
	public SettingsGUI view;

	[NonSerialized]
	public static SettingsViewController instance;

	public string[] windowsAxisNames;

	public string[] macAxisNames;

	public string[] linuxAxisNames;

	private int platform;

	public SettingsViewController() {}

	/// <summary>
	/// Takes the preset table for the given quality level but keeps the current resolution index,
	/// then applies it as video settings, which also saves.
	/// </summary>
	public static void matchVideoSettings(int quality)
	{
		Hashtable settings = SettingsViewController.GetSettings(0);
		Hashtable qualitySettings = SettingsViewController.GetQualitySettings(quality);
		qualitySettings["Resolution"] = settings["Resolution"];
		SettingsViewController.ApplySettings(0, qualitySettings);
	}

	/// <summary>
	/// The first controller to wake becomes the shared instance, and later ones leave it unchanged;
	/// type 3 in GetSettings and ApplySettings dereferences it.
	/// </summary>
	public virtual void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
	}

	public virtual string GetLabel(string label)
	{
		return Language.getText("Options", label);
	}

	/// <summary>
	/// Type 0 returns quality preset 1, type 3 reloads the current key config and returns an empty
	/// table, and any unknown type returns an empty table.
	/// </summary>
	public virtual Hashtable GetDefaultSettings(int type)
	{
		Hashtable result = new Hashtable();
		if (type == 0)
		{
			int savedWidth = GameSettingsController.resolutionWidthSetting;
			int savedHeight = GameSettingsController.resolutionHeightSetting;
			// With both saved sizes zeroed, GetQualitySettings adds a "Resolution" entry chosen by
			// its width-plus-height rule; the real values are restored right after so only the
			// returned table is affected.
			GameSettingsController.resolutionWidthSetting = 0;
			GameSettingsController.resolutionHeightSetting = 0;
			result = SettingsViewController.GetQualitySettings(1);
			GameSettingsController.resolutionWidthSetting = savedWidth;
			GameSettingsController.resolutionHeightSetting = savedHeight;
		}
		else if (type == 1)
		{
			// Sensitivity is kept at half scale in these tables; ApplySettings doubles 0.35 to a
			// real sensitivity of 0.7.
			result.Add("Sen", 0.35f);
			result.Add("Invert", 0);
			result.Add("InvertF", 1);
			result.Add("Chat", 1);
			result.Add("HUD", 1);
			result.Add("MMR", 1);
			result.Add("FPS", 0);
			result.Add("mtrack", 0);
			result.Add("HScale", 1f);
			result.Add("haim", 0);
		}
		else if (type == 2)
		{
			result.Add("Music", 1);
			result.Add("MVol", 0.5f);
			result.Add("Sound", 1);
			result.Add("SVol", 0.5f);
		}
		else if (type == 3)
		{
			InputMapper.LoadConfig(this.view.currentKeyConfig);
		}
		return result;
	}

	public static Hashtable GetSettings(int type)
	{
		Hashtable hashtable = new Hashtable();
		if (type == 0)
		{
			// Index 0 is the value used if neither search below changes it.
			hashtable[@"Resolution"] = 0;
			bool noExactMatch = true;
			// Looks for a resolution whose width and height both equal the saved ones, scanning
			// from the last entry down.
			for (int i = Screen.resolutions.Length - 1; i >= 0; i--)
			{
				if (GameSettingsController.resolutionWidthSetting == Screen.resolutions[i].width && GameSettingsController.resolutionHeightSetting == Screen.resolutions[i].height)
				{
					hashtable[@"Resolution"] = i;
					noExactMatch = false;
					break;
				}
			}
			if (noExactMatch)
			{
				// With no exact match, picks the resolution whose width plus height is nearest
				// 2000, using -1 to mark that no candidate has been seen yet. For example,
				// 1280x720 sums to 2000 (difference 0) and beats 1024x768 (1792, difference 208).
				// Because the scan runs downward with a strict "<", the higher index wins ties. An
				// empty list leaves index 0.
				float bestDifference = -1f;
				int bestIndex = 0;
				for (int i = Screen.resolutions.Length - 1; i >= 0; i--)
				{
					float difference = Mathf.Abs(2000f - (Screen.resolutions[i].width + Screen.resolutions[i].height));
					if (difference < bestDifference || bestDifference == -1f)
					{
						bestDifference = difference;
						bestIndex = i;
					}
				}
				hashtable[@"Resolution"] = bestIndex;
			}
			// Quality holds the chosen preset level, while TexQuality holds the separate
			// qualitySetting value.
			hashtable.Add("Quality", GameSettingsController.qualityMode);
			hashtable.Add("TexQuality", GameSettingsController.qualitySetting);
			hashtable.Add("AA", GameSettingsController.antiAliasing);
			// Each flag is stored as 1 for on and 0 for off; ApplySettings unboxes these back to
			// booleans.
			if (GameSettingsController.motionBlur)
			{
				hashtable.Add("MBlur", 1);
			}
			else
			{
				hashtable.Add("MBlur", 0);
			}
			if (GameSettingsController.damageBlur)
			{
				hashtable.Add("DBlur", 1);
			}
			else
			{
				hashtable.Add("DBlur", 0);
			}
			if (GameSettingsController.bloom)
			{
				hashtable.Add("Bloom", 1);
			}
			else
			{
				hashtable.Add("Bloom", 0);
			}
			if (GameSettingsController.depthOfField)
			{
				hashtable.Add("DOF", 1);
			}
			else
			{
				hashtable.Add("DOF", 0);
			}
			if (GameSettingsController.colorEffect)
			{
				hashtable.Add("ColorEffect", 1);
			}
			else
			{
				hashtable.Add("ColorEffect", 0);
			}
			if (GameSettingsController.ambientOcclusion)
			{
				hashtable.Add("AO", 1);
			}
			else
			{
				hashtable.Add("AO", 0);
			}
			// Distances become fractions for sliders, e.g. a shadow distance of 70 gives 0.7; the
			// float divisor keeps the fraction.
			hashtable.Add("Shadow", GameSettingsController.shadowDistance / 100f);
			hashtable.Add("View", GameSettingsController.clippingDistance / 100f);
			if (GameSettingsController.bloodlust)
			{
				hashtable.Add("Blood", 1);
			}
			else
			{
				hashtable.Add("Blood", 0);
			}
		}
		if (type == 1)
		{
			// Stored as half the real sensitivity, so a value of 0.7 shows as 0.35; ApplySettings
			// doubles it back.
			hashtable.Add("Sen", GameSettingsController.mouseSensitivity * 0.5f);
			if (GameSettingsController.inverseLook)
			{
				hashtable.Add("Invert", 1);
			}
			else
			{
				hashtable.Add("Invert", 0);
			}
			if (GameSettingsController.inverseFlight)
			{
				hashtable.Add("InvertF", 1);
			}
			else
			{
				hashtable.Add("InvertF", 0);
			}
			// Chat and HUD are inverted: 1 means shown, i.e. the hide flag is false.
			if (GameSettingsController.hideChat)
			{
				hashtable.Add("Chat", 0);
			}
			else
			{
				hashtable.Add("Chat", 1);
			}
			if (GameSettingsController.hideHUD)
			{
				hashtable.Add("HUD", 0);
			}
			else
			{
				hashtable.Add("HUD", 1);
			}
			if (GameSettingsController.rotateMinimap)
			{
				hashtable.Add("MMR", 1);
			}
			else
			{
				hashtable.Add("MMR", 0);
			}
			if (GameSettingsController.displayFPS)
			{
				hashtable.Add("FPS", 1);
			}
			else
			{
				hashtable.Add("FPS", 0);
			}
			if (GameSettingsController.missionTracking)
			{
				hashtable.Add("mtrack", 1);
			}
			else
			{
				hashtable.Add("mtrack", 0);
			}
			hashtable.Add("HScale", GameSettingsController.hudScale);
			if (GameSettingsController.holdAimKey)
			{
				hashtable.Add("haim", 1);
			}
			else
			{
				hashtable.Add("haim", 0);
			}
		}
		if (type == 2)
		{
			if (GameSettingsController.musicOn)
			{
				hashtable.Add("Music", 1);
			}
			else
			{
				hashtable.Add("Music", 0);
			}
			// Volume out of 100 becomes a fraction, e.g. 50 gives 0.5.
			hashtable.Add("MVol", GameSettingsController.musicVolume / 100f);
			if (GameSettingsController.audioOn)
			{
				hashtable.Add("Sound", 1);
			}
			else
			{
				hashtable.Add("Sound", 0);
			}
			hashtable.Add("SVol", GameSettingsController.audioVolume / 100f);
		}
		if (type == 3)
		{
			// Type 3 puts nothing in the table; it copies the saved key config index into the
			// view, defaulting to 0.
			SettingsViewController.instance.view.currentKeyConfig = PlayerPrefs2.GetInt("curkeyconfig", 0);
		}
		return hashtable;
	}

	/// <summary>
	/// Expects every key that GetSettings or GetQualitySettings puts in a table of the same type.
	/// Saves the game settings at the end for any type, including unknown ones.
	/// </summary>
	public static void ApplySettings(int type, Hashtable sets)
	{
		if (type == 0)
		{
			// The stored index must lie within Screen.resolutions.
			int resolutionIndex = RuntimeServices.UnboxInt32(sets[@"Resolution"]);
			int oldWidth = GameSettingsController.resolutionWidthSetting;
			int oldHeight = GameSettingsController.resolutionHeightSetting;
			GameSettingsController.resolutionWidthSetting = Screen.resolutions[resolutionIndex].width;
			GameSettingsController.resolutionHeightSetting = Screen.resolutions[resolutionIndex].height;
			// The resolution is re-applied only in full screen and only when width or height
			// changed; in a window the new size is stored but not applied here.
			if (Screen.fullScreen)
			{
				if (oldWidth != GameSettingsController.resolutionWidthSetting || oldHeight != GameSettingsController.resolutionHeightSetting)
				{
					GameSettingsController.setResolution(true);
				}
			}
			GameSettingsController.qualityMode = RuntimeServices.UnboxInt32(sets[@"Quality"]);
			int texQuality = RuntimeServices.UnboxInt32(sets[@"TexQuality"]);
			// matchQualityOptions runs only when the texture quality actually changes.
			if (texQuality != GameSettingsController.qualitySetting)
			{
				GameSettingsController.qualitySetting = texQuality;
				GameSettingsController.matchQualityOptions();
			}
			GameSettingsController.colorEffect = RuntimeServices.UnboxBoolean(sets[@"ColorEffect"]);
			GameSettingsController.antiAliasing = RuntimeServices.UnboxInt32(sets[@"AA"]);
			GameSettingsController.motionBlur = RuntimeServices.UnboxBoolean(sets[@"MBlur"]);
			GameSettingsController.damageBlur = RuntimeServices.UnboxBoolean(sets[@"DBlur"]);
			GameSettingsController.bloom = RuntimeServices.UnboxBoolean(sets[@"Bloom"]);
			GameSettingsController.depthOfField = RuntimeServices.UnboxBoolean(sets[@"DOF"]);
			GameSettingsController.ambientOcclusion = RuntimeServices.UnboxBoolean(sets[@"AO"]);
			// ambientOcclusion2 follows ambientOcclusion, except that turning occlusion on while
			// the network is a client leaves it as it was.
			if (!GameSettingsController.ambientOcclusion || !NetworkFunctions.network.isClient)
			{
				GameSettingsController.ambientOcclusion2 = GameSettingsController.ambientOcclusion;
			}
			// Fractions return to whole distances by multiplying by 100 and rounding, so 0.7 gives
			// 70 even if the float product falls just under 70.
			float distance = RuntimeServices.UnboxSingle(sets[@"Shadow"]);
			distance *= 100f;
			GameSettingsController.shadowDistance = Mathf.RoundToInt(distance);
			distance = RuntimeServices.UnboxSingle(sets[@"View"]);
			distance *= 100f;
			GameSettingsController.clippingDistance = Mathf.RoundToInt(distance);
			GameSettingsController.bloodlust = RuntimeServices.UnboxBoolean(sets[@"Blood"]);
			// Called after every video field is assigned, so it sees the full new set.
			GameSettingsController.setQuality();
		}
		if (type == 1)
		{
			GameSettingsController.mouseSensitivity = RuntimeServices.UnboxSingle(sets[@"Sen"]);
			// Undoes the halving in GetSettings: 0.35 becomes 0.7.
			GameSettingsController.mouseSensitivity *= 2f;
			GameSettingsController.inverseLook = RuntimeServices.UnboxBoolean(sets[@"Invert"]);
			GameSettingsController.inverseFlight = RuntimeServices.UnboxBoolean(sets[@"InvertF"]);
			// A Chat or HUD value of 0 means hidden, matching the inverted encoding in
			// GetSettings.
			GameSettingsController.hideChat = RuntimeServices.EqualityOperator(sets[@"Chat"], 0);
			GameSettingsController.hideHUD = RuntimeServices.EqualityOperator(sets[@"HUD"], 0);
			GameSettingsController.rotateMinimap = RuntimeServices.EqualityOperator(sets[@"MMR"], 1);
			GameSettingsController.displayFPS = RuntimeServices.EqualityOperator(sets[@"FPS"], 1);
			GameSettingsController.missionTracking = RuntimeServices.EqualityOperator(sets[@"mtrack"], 1);
			GameSettingsController.hudScale = RuntimeServices.UnboxSingle(sets[@"HScale"]);
			GameSettingsController.holdAimKey = RuntimeServices.EqualityOperator(sets[@"haim"], 1);
		}
		if (type == 2)
		{
			GameSettingsController.musicOn = RuntimeServices.EqualityOperator(sets[@"Music"], 1);
			GameSettingsController.audioOn = RuntimeServices.EqualityOperator(sets[@"Sound"], 1);
			float volume = RuntimeServices.UnboxSingle(sets[@"MVol"]);
			// The cast truncates rather than rounds, so 0.555 gives 55.
			GameSettingsController.musicVolume = (int)(volume * 100f);
			volume = RuntimeServices.UnboxSingle(sets[@"SVol"]);
			GameSettingsController.audioVolume = (int)(volume * 100f);
			// Lets the lobby pick up the new music and sound volumes.
			LobbyController.theInstance.updateVolume();
		}
		if (type == 3)
		{
			// Saves the selected config index and the current bindings as JSON under the current
			// config name.
			PlayerPrefs2.SetInt("curkeyconfig", SettingsViewController.instance.view.currentKeyConfig);
			PlayerPrefs2.SetString(InputMapper.currentConfigName, InputMapper.SaveBindingsToJSON());
		}
		GameSettingsController.theInstance.saveGameSettings();
	}

	/// <summary>
	/// Only levels 0 to 3 have presets; any other level yields just Quality, plus Resolution if it
	/// was added. A Resolution entry is added only when both saved sizes are 0, using the same
	/// nearest-to-2000 rule as GetSettings.
	/// </summary>
	public static Hashtable GetQualitySettings(int quality)
	{
		Hashtable hashtable = new Hashtable();
		if (GameSettingsController.resolutionWidthSetting == 0 && GameSettingsController.resolutionHeightSetting == 0)
		{
			float bestDifference = -1f;
			int bestIndex = 0;
			for (int i = Screen.resolutions.Length - 1; i >= 0; i--)
			{
				float difference = Mathf.Abs(2000f - (Screen.resolutions[i].width + Screen.resolutions[i].height));
				if (difference < bestDifference || bestDifference == -1f)
				{
					bestDifference = difference;
					bestIndex = i;
				}
			}
			hashtable[@"Resolution"] = bestIndex;
		}
		hashtable.Add("Quality", quality);
		if (quality == 0)
		{
			hashtable.Add("TexQuality", 0);
			hashtable.Add("AA", 0);
			hashtable.Add("MBlur", 0);
			hashtable.Add("DBlur", 0);
			hashtable.Add("Bloom", 0);
			hashtable.Add("DOF", 0);
			hashtable.Add("AO", 0);
			hashtable.Add("Shadow", 0);
			hashtable.Add("View", 0.5f);
			hashtable.Add("Blood", 0);
			// Only the lowest preset depends on login mode: ColorEffect is on for Steam logins and
			// off otherwise.
			if (LobbyController.loginMode == LoginMode.Steam)
			{
				hashtable.Add("ColorEffect", 1);
			}
			else
			{
				hashtable.Add("ColorEffect", 0);
			}
		}
		else if (quality == 1)
		{
			hashtable.Add("TexQuality", 1);
			hashtable.Add("AA", 0);
			hashtable.Add("MBlur", 0);
			hashtable.Add("DBlur", 1);
			hashtable.Add("Bloom", 0);
			hashtable.Add("DOF", 0);
			hashtable.Add("AO", 0);
			hashtable.Add("Shadow", 0.4f);
			hashtable.Add("View", 0.7f);
			hashtable.Add("Blood", 1);
			hashtable.Add("ColorEffect", 1);
		}
		else if (quality == 2)
		{
			hashtable.Add("TexQuality", 2);
			hashtable.Add("AA", 1);
			hashtable.Add("MBlur", 0);
			hashtable.Add("DBlur", 1);
			hashtable.Add("Bloom", 1);
			hashtable.Add("DOF", 1);
			hashtable.Add("AO", 0);
			hashtable.Add("Shadow", 0.7f);
			hashtable.Add("View", 0.9f);
			hashtable.Add("Blood", 1);
			hashtable.Add("ColorEffect", 1);
		}
		else if (quality == 3)
		{
			hashtable.Add("TexQuality", 3);
			hashtable.Add("AA", 1);
			hashtable.Add("MBlur", 0);
			hashtable.Add("DBlur", 1);
			hashtable.Add("Bloom", 1);
			hashtable.Add("DOF", 1);
			hashtable.Add("AO", 1);
			hashtable.Add("Shadow", 1f);
			hashtable.Add("View", 1f);
			hashtable.Add("Blood", 1);
			hashtable.Add("ColorEffect", 1);
		}
		return hashtable;
	}

	/// <summary>
	/// Forward rendering turns HDR off and deferred shading turns it on, so the two always change
	/// together.
	/// </summary>
	public virtual void SetRenderingPath(bool forward)
	{
		if (forward)
		{
			CameraControllerScript.theInstance.mainCamera.renderingPath = RenderingPath.Forward;
			CameraControllerScript.theInstance.mainCamera.hdr = false;
		}
		else
		{
			CameraControllerScript.theInstance.mainCamera.renderingPath = RenderingPath.DeferredShading;
			CameraControllerScript.theInstance.mainCamera.hdr = true;
		}
	}

	/// <summary>
	/// Enables or disables color correction and tonemapping together on the camera object.
	/// </summary>
	public virtual void SetTonemapping(bool on)
	{
		UnityStandardAssets.ImageEffects.ColorCorrectionCurves colorCorrection = CameraControllerScript.theInstance.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>();
		UnityStandardAssets.ImageEffects.Tonemapping tonemapping = CameraControllerScript.theInstance.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>();
		colorCorrection.enabled = on;
		tonemapping.enabled = on;
	}

	/// <summary>
	/// Sets 0 for Windows, 1 for macOS and 2 for the Linux player; any other platform keeps the 0
	/// set at the start. The first switch returns early for Windows, so the second only sees the
	/// rest.
	/// </summary>
	public virtual void SetPlatformID()
	{
		this.platform = 0;
		RuntimePlatform runtimePlatform = Application.platform;
		switch (runtimePlatform)
		{
		case RuntimePlatform.WindowsPlayer:
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.WindowsWebPlayer:
			this.platform = 0;
			return;
		}
		switch (runtimePlatform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.OSXPlayer:
		case RuntimePlatform.OSXWebPlayer:
			this.platform = 1;
			return;
		default:
			if (runtimePlatform != RuntimePlatform.LinuxPlayer)
			{
				return;
			}
			this.platform = 2;
			break;
		}
	}

	/// <summary>
	/// Picks names by the platform code from SetPlatformID; until that runs the code is 0
	/// (Windows), and any code other than 0 or 1 gives the Linux names.
	/// </summary>
	public virtual string[] GetAxisNiceNames()
	{
		string[] result;
		if (this.platform == 0)
		{
			result = this.windowsAxisNames;
		}
		else if (this.platform == 1)
		{
			result = this.macAxisNames;
		}
		else
		{
			result = this.linuxAxisNames;
		}
		return result;
	}
}
