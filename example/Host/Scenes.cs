// The scenes of the game client, as code that creates each scene's objects with the game's real classes and wires
// them: this stands in for the engine's scene files. Mirrors and server addresses come from settings.
using System;
using System.IO;
using StandIn;
using UnityEngine;

public static class Scenes
{
	static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	/// GAME_MIRROR: the download mirror (default: the mirror folder shipped beside the host).
	public static string Mirror { get { return Setting("GAME_MIRROR", new Uri(Path.Combine(AppContext.BaseDirectory, "mirror") + "/").AbsoluteUri); } }

	public static void Register()
	{
		World.RegisterScene("Loader", Loader);
		World.RegisterScene("GameClient", GameClient);
		World.RegisterScene("Updater", Updater);
	}

	/// A template that Instantiate copies: kept under an inactive holder, as prefab assets are outside the scene.
	static GameObject Prefab(GameObject holder, string name)
	{
		GameObject prefab = new GameObject(name);
		prefab.transform.parent = holder.transform;
		return prefab;
	}

	public static void Loader()
	{
		World.Create<LogMgr>("LogMgr", m =>
		{
			m.activeLogs = new ActiveLog[(int)LogCategory.Length];
			for (int i = 0; i < m.activeLogs.Length; i++) m.activeLogs[i] = new ActiveLog(((LogCategory)i).ToString()) { enabled = true };
		});
		World.Create<BuildTargetController>("BuildTargetController", b =>
		{
			b.localGameClient = Setting("GAME_LOCAL_CLIENT", "0") == "1";
			b.platform = LoginMode.Windows;
			b.trackingCode = "standin";
			b.accountServerName = b.interfaceServerName = Setting("GAME_SERVER", "127.0.0.1");
			b.interfaceServerPort = int.Parse(Setting("GAME_SERVER_PORT", "80"));
			b.downloadPaths = new[] { Mirror };
			b.language = Setting("GAME_LANGUAGE", "English");
		});
		World.Create<LoaderScript>("Loader", l => l.version = 1);
		GameObject prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		GameObject network = Prefab(prefabs, "NetworkManager"), music = Prefab(prefabs, "Music");
		network.AddComponent<NetworkView>();
		music.AddComponent<DontDestroyOnLoad>();
		World.Create<GameInitializer>("GameInitializer", g =>
		{
			g.includedPrefabs = new[] { network, music };
			g.gameObject.AddComponent<NetworkView>().viewID = NetworkView.AllocateViewID();
		});
	}

	public static void GameClient()
	{
		World.Create<MSConnectionClientSide>("MSConnectionClientSide");
		World.Create<LobbyController>("LobbyController", l => l.gameObject.AddComponent<AudioSource>());
		World.Create<LocalizationController>("LocalizationController", l =>
		{
			l.languages = new[] { Language(l.transform, "English", "Loading"), Language(l.transform, "Deutsch", "Laden") };
			l.internalLanguage = l.language = l.languages[0];
		});
		World.Create<DynamicAssetController>("DynamicAssetController");
		World.Create<StoreManager>("StoreManager");
		World.Create<GameControllerScript>("GameControllerScript");
		World.Create<QuitScript>("QuitScript");
		World.Create<GameInitializer>("GameInitializer");
	}

	static Language Language(Transform parent, string name, string loading)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		Language language = go.AddComponent<Language>();
		language.groups = new[] { new ScreenText { name = "General", text = new[] { new TextItem { value = loading } } } };
		return language;
	}

	public static void Updater()
	{
		World.Create<UpdaterScript>("Updater", u =>
		{
			u.winDownload = Setting("GAME_DOWNLOAD_WIN", "http://127.0.0.1/download/win");
			u.macDownload = Setting("GAME_DOWNLOAD_MAC", "http://127.0.0.1/download/mac");
		});
	}
}
