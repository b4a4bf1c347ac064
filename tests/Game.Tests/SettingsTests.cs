/*
 * Checks SettingsViewController's static calls. They read stored values into one Hashtable per
 * page, give defaults and quality presets, apply pages back to GameSettingsController, Screen, the
 * camera and audio, and read the values again after a restart. Judged by their keys, pages 0 to 3
 * hold video, controls, audio and key bindings. Scene rebuilds the objects the settings act on,
 * and keepPlayerPrefs lets a later call behave like a restart with stored values kept. The last
 * two tests cover the InputMapper bench and PlayerPrefs2's own store.
 */
using System.Collections;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class SettingsTests
{
	// The settings scene: the settings holder, the camera with its two effects, the lobby with its music, the options view.
	static SettingsViewController Scene(bool keepPlayerPrefs = false)
	{
		// false wipes stored preferences; true keeps them, so the call behaves like a restart.
		World.Reset(keepPlayerPrefs);
		// Cleared so AO can be turned on; ApplySettings blocks that for a network client.
		NetworkFunctions.network.isClient = false;
		World.Create<GameSettingsController>("GameSettings");
		// The camera carries both image effects, so tests can see which ones a setting enables.
		World.Create<CameraControllerScript>("Camera", c => { c.mainCamera = c.gameObject.AddComponent<Camera>(); c.gameObject.AddComponent<ColorCorrectionCurves>(); c.gameObject.AddComponent<Tonemapping>(); });
		World.Create<LobbyController>("Lobby", l => l.gameObject.AddComponent<AudioSource>());
		return World.Create<SettingsViewController>("Settings", s =>
		{
			s.view = s.gameObject.AddComponent<SettingsGUI>();
			// One distinct name per platform shows which list GetAxisNiceNames uses.
			s.windowsAxisNames = new[] { "win" }; s.macAxisNames = new[] { "mac" }; s.linuxAxisNames = new[] { "linux" };
		});
	}

	static void AssertSame(Hashtable expected, Hashtable actual)
	{
		// Count plus value per key, so entry order does not matter, and a key absent from actual
		// reads as null and fails.
		Assert.Equal(expected.Count, actual.Count);
		foreach (DictionaryEntry e in expected) Assert.Equal(e.Value, actual[e.Key]);
	}

	[Fact]
	public void ReadSettingsGivesEachPageAndTheResolutionIndex()
	{
		SettingsViewController settings = Scene();
		GameSettingsController.resolutionWidthSetting = 1920; GameSettingsController.resolutionHeightSetting = 1080;
		GameSettingsController.shadowDistance = 40; GameSettingsController.bloom = true;
		GameSettingsController.mouseSensitivity = 0.7f; GameSettingsController.hideChat = true; GameSettingsController.musicVolume = 55;
		Hashtable video = SettingsViewController.GetSettings(0);
		// 1920x1080 is resolution entry 3; shadowDistance 40 reads as 0.4 and bloom as the int 1.
		Assert.Equal(3, video["Resolution"]);
		Assert.Equal(0.4f, video["Shadow"]);
		Assert.Equal(1, video["Bloom"]);
		// No entry matches: 1280x720 is the one whose width + height is nearest 2000.
		GameSettingsController.resolutionWidthSetting = 1;
		Assert.Equal(2, SettingsViewController.GetSettings(0)["Resolution"]);
		Hashtable controls = SettingsViewController.GetSettings(1);
		// Sensitivity 0.7 reads as 0.35, hideChat true reads as Chat 0, and music volume 55 reads
		// as 0.55.
		Assert.Equal(0.35f, controls["Sen"]);
		Assert.Equal(0, controls["Chat"]);
		Assert.Equal(0.55f, SettingsViewController.GetSettings(2)["MVol"]);
		PlayerPrefs2.SetInt("curkeyconfig", 1);
		// Page 3 returns no values but loads curkeyconfig into the view.
		Assert.Empty(SettingsViewController.GetSettings(3));
		Assert.Equal(1, settings.view.currentKeyConfig);
	}

	[Fact]
	public void DefaultsAndQualityPresets()
	{
		SettingsViewController settings = Scene();
		GameSettingsController.resolutionWidthSetting = 1024; GameSettingsController.resolutionHeightSetting = 768;
		// The video defaults are preset 1 with the fallback resolution; the stored resolution stays.
		Hashtable video = settings.GetDefaultSettings(0);
		// Entry 2 is 1280x720, the fallback seen in the previous test.
		Assert.Equal(2, video["Resolution"]);
		Assert.Equal(1, video["Quality"]);
		Assert.Equal(0.7f, video["View"]);
		Assert.Equal(1024, GameSettingsController.resolutionWidthSetting);
		Assert.Equal(0.35f, settings.GetDefaultSettings(1)["Sen"]);
		Assert.Equal(0.5f, settings.GetDefaultSettings(2)["SVol"]);
		settings.view.currentKeyConfig = 1;
		Assert.Empty(settings.GetDefaultSettings(3));
		// Page 3 defaults return nothing but select the bindings named for the view's config 1.
		Assert.Equal("keybindings1", InputMapper.currentConfigName);

		Assert.False(SettingsViewController.GetQualitySettings(3).ContainsKey("Resolution"));
		// Texture quality equals the preset number, and AO is on only in preset 3.
		Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(0, 4).Select(q => (int)SettingsViewController.GetQualitySettings(q)["TexQuality"]));
		Assert.Equal(new[] { 0, 0, 0, 1 }, Enumerable.Range(0, 4).Select(q => (int)SettingsViewController.GetQualitySettings(q)["AO"]));
		LobbyController.loginMode = LoginMode.Steam;
		// Preset 0's colour effect depends on login mode: on for Steam, off for Website.
		Assert.Equal(1, SettingsViewController.GetQualitySettings(0)["ColorEffect"]);
		LobbyController.loginMode = LoginMode.Website;
		Assert.Equal(0, SettingsViewController.GetQualitySettings(0)["ColorEffect"]);

		// Preset 3 has no Resolution key, so matching it leaves the stored width alone.
		SettingsViewController.matchVideoSettings(3);
		Assert.Equal(1024, GameSettingsController.resolutionWidthSetting);
		Assert.Equal(3, GameSettingsController.qualityMode);
		Assert.Equal(100, GameSettingsController.shadowDistance);
		Assert.True(GameSettingsController.ambientOcclusion2);
	}

	[Fact]
	public void ApplySavesEveryPageAndARestartReadsItBack()
	{
		SettingsViewController settings = Scene();
		Hashtable video = SettingsViewController.GetQualitySettings(3);
		// Shadow 0.399 is later stored as 40, rounded from 39.9.
		video["Resolution"] = 0; video["Shadow"] = 0.399f; video["ColorEffect"] = 0;
		// Windowed, the new resolution is only stored; in fullscreen it is applied at once.
		Screen.fullScreen = false;
		SettingsViewController.ApplySettings(0, video);
		// Windowed, entry 0 stores width 800 while the screen stays 1280 wide.
		Assert.Equal(800, GameSettingsController.resolutionWidthSetting);
		Assert.Equal(1280, Screen.width);
		Screen.fullScreen = true;
		video["Resolution"] = 3;
		SettingsViewController.ApplySettings(0, video);
		Assert.Equal(1920, Screen.width);
		Assert.Equal(40, GameSettingsController.shadowDistance);
		// The quality shadow distance and far clip plane follow the preset, and ColorEffect 0
		// switches the colour curves off.
		Assert.Equal(60f, QualitySettings.shadowDistance);
		Assert.Equal(2000f, CameraControllerScript.theInstance.mainCamera.farClipPlane);
		Assert.False(CameraControllerScript.theInstance.GetComponent<ColorCorrectionCurves>().enabled);
		// A network client cannot turn AO on, but turning it off always carries over.
		NetworkFunctions.network.isClient = true;
		GameSettingsController.ambientOcclusion2 = false;
		// As a client with AO off, applying preset 3's AO leaves it off; with AO on, applying 0
		// still turns it off.
		SettingsViewController.ApplySettings(0, video);
		Assert.False(GameSettingsController.ambientOcclusion2);
		GameSettingsController.ambientOcclusion2 = true;
		video["AO"] = 0; video["Resolution"] = 2;
		SettingsViewController.ApplySettings(0, video);
		Assert.False(GameSettingsController.ambientOcclusion2);
		Assert.Equal(1280, Screen.width);

		Hashtable controls = settings.GetDefaultSettings(1);
		controls["Sen"] = 0.5f; controls["Chat"] = 0; controls["MMR"] = 2;
		SettingsViewController.ApplySettings(1, controls);
		// Sen 0.5 becomes 1.0, the inverse of the halving on read; Chat 0 hides chat, and MMR 2
		// turns minimap rotation off.
		Assert.Equal(1f, GameSettingsController.mouseSensitivity);
		Assert.True(GameSettingsController.hideChat);
		Assert.False(GameSettingsController.rotateMinimap);
		SettingsViewController.ApplySettings(2, new Hashtable { { "Music", 1 }, { "MVol", 0.559f }, { "Sound", 0 }, { "SVol", 0.3f } });
		// MVol 0.559 becomes 55, truncated where the shadow value was rounded; Sound 0 mutes the
		// global AudioListener.
		Assert.Equal(55, GameSettingsController.musicVolume);
		Assert.Equal(0.55f, LobbyController.theInstance.GetComponent<AudioSource>().volume);
		Assert.Equal(0f, AudioListener.volume);
		settings.view.currentKeyConfig = 1;
		InputMapper.LoadConfig(1);
		InputMapper.LoadBindingsFromJSON("{\"Run Forward\":\"K\"}");
		// Applying page 3 stores the current bindings under keybindings1, the name for config 1.
		SettingsViewController.ApplySettings(3, new Hashtable());
		Assert.Equal("{\"Run Forward\":\"K\"}", PlayerPrefs2.GetString("keybindings1", ""));

		// Snapshot pages 0 to 2, scramble the statics, rebuild with prefs kept, and each page must
		// read back equal.
		Hashtable[] before = Enumerable.Range(0, 3).Select(SettingsViewController.GetSettings).ToArray();
		GameSettingsController.musicVolume = 0; GameSettingsController.shadowDistance = 0; GameSettingsController.mouseSensitivity = 0f;
		GameSettingsController.hideChat = false; GameSettingsController.resolutionWidthSetting = 0;
		InputMapper.LoadConfig(0);
		settings = Scene(keepPlayerPrefs: true);
		for (int page = 0; page < 3; page++) AssertSame(before[page], SettingsViewController.GetSettings(page));
		// Reading page 3 brings back config 1 and its saved bindings.
		SettingsViewController.GetSettings(3);
		Assert.Equal(1, settings.view.currentKeyConfig);
		Assert.Equal("{\"Run Forward\":\"K\"}", InputMapper.SaveBindingsToJSON());
		// AudioListener.volume is global, so it is reset for other tests.
		AudioListener.volume = 1f;
	}

	[Fact]
	public void RenderingPathTonemappingAndAxisNames()
	{
		SettingsViewController settings = Scene();
		Camera camera = CameraControllerScript.theInstance.mainCamera;
		settings.SetRenderingPath(false);
		// false selects deferred shading with HDR, and true selects forward rendering without it.
		Assert.Equal(RenderingPath.DeferredShading, camera.renderingPath);
		Assert.True(camera.hdr);
		settings.SetRenderingPath(true);
		Assert.Equal(RenderingPath.Forward, camera.renderingPath);
		Assert.False(camera.hdr);
		settings.SetTonemapping(false);
		Assert.False(camera.GetComponent<ColorCorrectionCurves>().enabled || camera.GetComponent<Tonemapping>().enabled);
		// Windows until the platform is read; the stand-in runs as a Linux player.
		Assert.Equal(new[] { "win" }, settings.GetAxisNiceNames());
		settings.SetPlatformID();
		Assert.Equal(new[] { "linux" }, settings.GetAxisNiceNames());
	}

	[Fact]
	public void KeyBindingBench()
	{
		World.Reset();
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = new[] { new ActiveLog("General") { enabled = true } });
		PlayerPrefs2.SetString("keybindings", "{\"Run Forward\":\"K\"}");
		World.ConnectJoysticks("Pad");
		// After one frame of polling, the old single keybindings key is gone and the connected pad
		// is logged.
		World.Create<InputMapperTest>("Bench", b => b.polling = true);
		World.RunFrames(1);
		Assert.False(PlayerPrefs2.HasKey("keybindings"));
		Assert.Contains("Log: joystick Pad connected", World.Log);

		// W (preset 0) runs forward; its name shows one frame after it went down.
		World.Hold(KeyCode.W);
		// Under preset 0, W logs F! in the frame it goes down, and its label appears a frame
		// later.
		World.RunFrames(1);
		Assert.Contains("Log: F!", World.Log);
		Assert.DoesNotContain(World.Screen, l => l.StartsWith("Label") && l.EndsWith(" W"));
		World.RunFrames(1);
		Assert.Contains(World.Screen, l => l.StartsWith("Label") && l.EndsWith(" W"));

		InputMapper.LoadBindingsFromJSON("{\"Run Forward\":\"K\"}");
		// Save writes the bindings under the current config name, Reset restores the preset's W,
		// and Load reads the saved K back.
		World.Click("Save"); World.RunFrames(1);
		Assert.Equal("{\"Run Forward\":\"K\"}", PlayerPrefs2.GetString(InputMapper.currentConfigName, ""));
		World.Click("Reset"); World.RunFrames(1);
		Assert.Contains("\"Run Forward\":\"W\"", InputMapper.SaveBindingsToJSON());
		World.Click("Load"); World.RunFrames(1);
		Assert.Equal("{\"Run Forward\":\"K\"}", InputMapper.SaveBindingsToJSON());
		// Nothing saved for preset 1: Load keeps its bindings.
		InputMapper.LoadConfig(1);
		// Preset 1 keeps UpArrow as its forward key.
		World.Click("Load"); World.RunFrames(1);
		Assert.Contains("\"Run Forward\":\"UpArrow\"", InputMapper.SaveBindingsToJSON());
	}

	[Fact]
	public void OwnStoreKeepsValuesOutOfPlayerPrefsAndAcrossARestart()
	{
		World.Reset();
		PlayerPrefs2.useCustom = true;
		try
		{
			PlayerPrefs2.SetInt("curkeyconfig", 1);
			// With the own store on, values stay out of Unity's PlayerPrefs.
			Assert.False(PlayerPrefs.HasKey("curkeyconfig"));
			// A restart: the build target sets the store again.
			World.Reset(keepPlayerPrefs: true);
			PlayerPrefs2.useCustom = true;
			Assert.Equal(1, PlayerPrefs2.GetInt("curkeyconfig", 0));
			PlayerPrefs2.DeleteKey("curkeyconfig");
			Assert.Equal(0, PlayerPrefs2.GetInt("curkeyconfig", 0));
		}
		finally
		{
			// useCustom is static, and putting it back keeps later tests on PlayerPrefs.
			PlayerPrefs2.useCustom = false;
		}
	}
}
