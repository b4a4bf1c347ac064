/*
 * Checks the start-up scenes: the Loader downloading bundles from HTTP mirrors and loading the
 * client scene, the local-client path, the build target pushed into the client scene, the
 * GameInitializer's objects surviving scene changes, and the Updater opening a download page and
 * quitting. Each test starts through Load, and mirrors are TestServer instances whose recorded
 * request paths show what was fetched and how often. The tests run one at a time, as the assembly
 * attribute sets, because they share World's static state and process environment variables.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Resets World, registers the scenes again after the reset, then loads the named scene, so
	/// each test begins from a freshly loaded scene.
	/// </summary>
	static void Load(string scene)
	{
		World.Reset();
		Scenes.Register();
		World.LoadScene(scene);
	}

	[Fact]
	public void LoaderDownloadsFromTheMirrorThenLoadsTheClientSceneFromTheCacheNextTime()
	{
		// The mirror lacks the arena's shared assets.
		using TestServer mirror = new TestServer((n, path) => path.Contains("arena") ? (404, "") : (200, "bundle"));
		// The loader reads its mirror from GAME_MIRROR; the finally block clears it so later tests
		// do not pick up this server.
		System.Environment.SetEnvironmentVariable("GAME_MIRROR", mirror.Url);
		try
		{
			Load("Loader");
			// Renaming the progress bar makes its screen entries end in " bar", which is how the
			// assertions below find them.
			Object.FindObjectOfType<LoaderScript>().progressbar.name = "bar";
			World.RunFrames(2);
			Assert.Contains(World.Screen, s => s.StartsWith("Texture (0,0,1280,720)"));
			// The progress bar is clipped to the progress: nothing of it before the download, then it grows.
			Assert.DoesNotContain(World.Screen, s => s.EndsWith(" bar"));
			List<float> widths = new List<float>();
			Assert.True(World.RunUntil(() =>
			{
				// A screen entry is comma separated and its third field is the bar's width;
				// invariant culture keeps the decimal point parsing on any machine locale.
				widths.AddRange(World.Screen.Where(s => s.EndsWith(" bar")).Select(s => float.Parse(s.Split(',')[2], CultureInfo.InvariantCulture)));
				return World.LoadedScene == "GameClient";
			}, 60f));
			// The widths must take more than one value and equal their sorted order, so the bar
			// grows and never shrinks.
			Assert.True(widths.Distinct().Count() > 1 && widths.SequenceEqual(widths.OrderBy(w => w)));
			// The mirror answers 404 to every arena path, and the arena shared-asset bundle is
			// requested three times while the client bundle is fetched once.
			Assert.Equal(3, mirror.Paths.Count(p => p == "/platform/lin/arena_sharedassets_2.unity3d"));
			Assert.Equal(1, mirror.Paths.Count(p => p == "/platform/lin/gameclient_1.unity3d"));
			Assert.Contains("Log: Shared Asset loaded successfully: 0", World.Log);
			// Six seconds after the client scene loads, the LoaderScript no longer exists.
			World.RunSeconds(6f);
			Assert.Null(Object.FindObjectOfType<LoaderScript>());

			// The client bundle is cached by version: the next start takes it from the cache.
			World.LoadScene("Loader");
			Assert.True(World.RunUntil(() => World.LoadedScene == "GameClient", 60f));
			// The count stays at one on the second start, so the client bundle came from the
			// cache.
			Assert.Equal(1, mirror.Paths.Count(p => p == "/platform/lin/gameclient_1.unity3d"));
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_MIRROR", null); }
	}

	[Fact]
	public void LoaderTriesTheNextMirrorAfterAFailedDownload()
	{
		// One mirror lacks the client, the other the shared assets: whichever is chosen first, each download is had.
		using TestServer shared = new TestServer((n, path) => path.Contains("gameclient") ? (404, "") : (200, "bundle"));
		using TestServer client = new TestServer((n, path) => path.Contains("gameclient") ? (200, "bundle") : (404, ""));
		Load("Loader");
		// Set before any frame runs, so the loader uses these two URLs instead of its own list.
		BuildTargetController.theInstance.downloadPaths = new[] { shared.Url, client.Url };
		Assert.True(World.RunUntil(() => World.LoadedScene == "GameClient", 60f));
		Assert.Contains("Log: Arena Shared Asset loaded successfully: 0", World.Log);
		Assert.Equal(1, client.Paths.Count(p => p == "/platform/lin/gameclient_1.unity3d"));
	}

	[Fact]
	public void LocalClientLoadsTheSceneAndAMissingSceneIsLogged()
	{
		Load("Loader");
		// No mirror is set up here; with localGameClient the scene named by clientSceneName is
		// loaded, and a name that is not in the build gives the logged error.
		BuildTargetController.theInstance.localGameClient = true;
		Assert.True(World.RunUntil(() => World.LoadedScene == "GameClient", 60f));

		Load("Loader");
		BuildTargetController.theInstance.localGameClient = true;
		BuildTargetController.theInstance.clientSceneName = "Missing";
		Assert.True(World.RunUntil(() => World.Log.Contains("Error: Please include GameClient scene in the Build Settings!"), 60f));
	}

	[Fact]
	public void BuildTargetIsAppliedWhenTheClientSceneLoads()
	{
		Load("Loader");
		BuildTargetController target = BuildTargetController.theInstance;
		target.language = "Deutsch";
		target.region = 2;
		target.useEPIN = true;
		// A second BuildTargetController is created and one frame later only one remains.
		World.Create<BuildTargetController>("BuildTargetController");
		World.RunFrames(1);
		Assert.Single(Object.FindObjectsOfType<BuildTargetController>());

		World.LoadScene("GameClient");
		MSConnectionClientSide ms = Object.FindObjectOfType<MSConnectionClientSide>();
		DynamicAssetController assets = Object.FindObjectOfType<DynamicAssetController>();
		// Each of these values comes from the target: region, interface server, EPIN flag, the
		// first download path (on the instance and in the static base URL), login mode, language
		// and code signing.
		Assert.Equal(2, ms.regionIdx);
		Assert.Equal("", ms.masterServerIP);
		Assert.Equal(target.interfaceServerName, ms.interfaceServerName);
		Assert.True(Object.FindObjectOfType<StoreManager>().useEPIN);
		Assert.Equal(target.downloadPaths[0], assets.baseURL);
		Assert.Equal(assets.baseURL, DynamicAssetController.s_baseURL);
		Assert.Equal(LoginMode.Windows, LobbyController.loginMode);
		Assert.Equal("Deutsch", Language.currentLanguage.name);
		Assert.True(CodeSigner.active);

		// Outside the client scene it only warns.
		CodeSigner.active = false;
		World.LoadScene("Updater");
		// Called outside the client scene, init only logs a warning and leaves CodeSigner off.
		BuildTargetController.init();
		Assert.Contains("Warning: Please change to the GameClient scene!", World.Log);
		Assert.False(CodeSigner.active);
	}

	[Fact]
	public void GameInitializerKeepsItsPrefabInstancesAcrossScenes()
	{
		Load("Loader");
		NetworkView own = GameObject.Find("GameInitializer").GetComponent<NetworkView>();
		// The view id is read before the first frame, so the NetworkView later found under
		// GameManager can be shown to be the same one.
		NetworkViewID id = own.viewID;
		World.RunFrames(1);
		GameObject manager = GameObject.Find("GameManager");
		NetworkView found = GameInitializer.FindComponent<NetworkView>();
		Assert.Equal(manager.transform, found.transform.parent);
		Assert.Equal(id, found.viewID);
		// The Music clone sits at the root of the hierarchy, not under GameManager.
		Assert.Null(GameObject.Find("Music(Clone)").transform.parent);

		World.LoadScene("GameClient");
		World.RunFrames(1);
		Assert.Single(Object.FindObjectsOfType<GameInitializer>());
		// Unity objects convert to false once destroyed, so this shows the manager, the view and
		// the music all survived the scene change.
		Assert.True(manager && found && GameObject.Find("Music(Clone)"));
	}

	[Fact]
	public void UpdaterOpensThisPlatformsDownloadPageThenQuits()
	{
		Load("Updater");
		// On the Windows player, winDownload is opened after about three seconds and the
		// application quits after about three more.
		World.Platform = RuntimePlatform.WindowsPlayer;
		World.RunFrames(1);
		Assert.Contains(World.Screen, s => s.StartsWith("Texture (0,0,1280,720)"));
		World.RunSeconds(3.1f);
		Assert.Equal(new[] { Object.FindObjectOfType<UpdaterScript>().winDownload }, Application.openedURLs);
		World.RunSeconds(3f);
		Assert.True(World.QuitCalled);

		Load("Updater");
		// Without setting the platform after the reset, no URL is opened, yet quitting still
		// happens within 6.1 seconds.
		World.RunSeconds(6.1f);
		Assert.Empty(Application.openedURLs);
		Assert.True(World.QuitCalled);
	}
}
