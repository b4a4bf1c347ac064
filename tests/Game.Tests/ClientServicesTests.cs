/*
 * Drives client-side game components inside the simulated World and checks what they log, what
 * they send to a local TestServer and what static state they leave behind. Each test starts by
 * calling Start or resetting the World, builds components with World.Create, and then advances
 * input, frames or seconds. The TestServer handler receives the request number and path and
 * returns a status and a body. Per the tests' own comments, (0, null) means the request gets no
 * answer. Covered here are the bug reporter, the progression config loader, signed data checks,
 * match stats, the announcer and spawn point sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using StandIn;
using UnityEngine;
using Xunit;

public class ClientServicesTests
{
	/// <summary>
	/// Every test begins here, so components that log through the "General" category have an
	/// enabled LogMgr to write to.
	/// </summary>
	static void Start()
	{
		World.Reset();
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = new[] { new ActiveLog("General") { enabled = true } });
	}

	/// <summary>
	/// Matches on the start of the line only, so Logged("submission details") also finds "Log:
	/// submission details: report #7 stored".
	/// </summary>
	static bool Logged(string prefix) { return World.Log.Any(l => l.StartsWith("Log: " + prefix)); }

	static string Field(string body, string name)
	{
		// Reads one multipart form field: the text after name="x" (quotes optional) and the blank
		// CRLF line, up to the next CRLF followed by a "--" boundary. When the field is absent the
		// match fails and Groups[1].Value is "".
		return Regex.Match(body, "name=\"?" + name + "\"?\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline).Groups[1].Value;
	}

	[Fact]
	public void BugReportPostsTextAndScreenshot()
	{
		Start();
		using TestServer server = new TestServer((n, path) => (200, "report #7 stored"));
		ClientScript.userID = 42;
		ClientScript.playerName = "Ann";
		ScreenshotSubmitter s = World.Create<ScreenshotSubmitter>("Submitter", x => x.screenshotURL = server.Url + "bugsubmitter.php");
		// Right Control together with Left Alt plus P opens the report window; the other test
		// shows that either modifier alone does not.
		World.Hold(KeyCode.RightControl); World.Hold(KeyCode.LeftAlt); World.Press(KeyCode.P);
		World.RunFrames(1);
		Assert.True(s.reportWindowOpen);
		// 11 characters plus 1600 more are typed; the assertion two lines down shows the text is
		// cut to 1500.
		World.Type("Gun jams ü " + new string('x', 1600));
		World.RunFrames(1);
		Assert.Equal(1500, s.reportText.Length);
		World.Click("SUBMIT");
		// RunUntil gives up after 29 seconds of simulated time and then returns false.
		Assert.True(World.RunUntil(() => Logged("submission details"), 29));

		Assert.Contains("Log: submission details: report #7 stored", World.Log);
		Assert.False(s.reportWindowOpen);
		Assert.Equal("", s.reportText);
		Assert.Equal("/bugsubmitter.php", server[0].path);
		byte[] raw = server[0].body;
		string body = Encoding.UTF8.GetString(raw);
		Assert.Equal("42", Field(body, "gamerid"));
		Assert.Equal("Ann", Field(body, "playerName"));
		Assert.StartsWith("Gun jams ü xxx", Field(body, "buginfo"));
		// The screenshot's file name is the user id, 6 digits, an underscore and 4 digits, for
		// example "42_" then digits ending in ".jpg".
		Assert.Matches("filename=\"?42_\\d{6}_\\d{4}\\.jpg", body);
		Assert.Contains("image/jpeg", body);
		// Searches the raw bytes for FF D8 FF, the JPEG start-of-image marker followed by a marker
		// byte. The range stops at Length - 3, so raw[i + 2] stays in bounds.
		Assert.Contains(Enumerable.Range(0, raw.Length - 2), i => raw[i] == 0xFF && raw[i + 1] == 0xD8 && raw[i + 2] == 0xFF);
	}

	[Fact]
	public void BugReportHotkeyNeedsCtrlAndAltAndCancelClears()
	{
		Start();
		using TestServer server = new TestServer((n, path) => (200, "ok"));
		ScreenshotSubmitter s = World.Create<ScreenshotSubmitter>("Submitter", x => x.screenshotURL = server.Url);
		World.Hold(KeyCode.LeftControl); World.Press(KeyCode.P);
		World.RunFrames(2);
		Assert.False(s.reportWindowOpen);
		// Ctrl is released first, so this press has Alt alone.
		World.Release(KeyCode.LeftControl); World.Hold(KeyCode.RightAlt); World.Press(KeyCode.P);
		World.RunFrames(2);
		Assert.False(s.reportWindowOpen);

		// While a report is being captured the hotkey does nothing.
		s.DoSubmit();
		// Right Alt is still held from before, so both modifiers are down here, yet the window
		// stays shut while the DoSubmit capture runs.
		World.Hold(KeyCode.RightControl); World.Press(KeyCode.P);
		World.RunFrames(2);
		Assert.False(s.reportWindowOpen);

		// Both modifiers are still held; this press, after the earlier submission, opens the
		// window.
		World.Press(KeyCode.P);
		World.RunFrames(1);
		Assert.True(s.reportWindowOpen);
		World.Type("typo");
		World.RunFrames(1);
		World.Click("CANCEL");
		World.RunFrames(1);
		Assert.False(s.reportWindowOpen);
		Assert.Equal("", s.reportText);
	}

	[Fact]
	public void BugReportLogsServerErrorAndGivesUpAfterThirtySeconds()
	{
		Start();
		using TestServer server = new TestServer((n, path) => n == 1 ? (500, "") : (0, null));
		ScreenshotSubmitter s = World.Create<ScreenshotSubmitter>("Submitter", x => x.screenshotURL = server.Url);
		World.RunFrames(1);
		s.DoSubmit();
		Assert.True(World.RunUntil(() => Logged("error uploading: 500"), 29));

		// This second submission never gets a reply, so the reporter must give up on its own.
		s.DoSubmit();
		float sent = Time.time;
		Assert.True(World.RunUntil(() => Logged("something is wrong. bailing."), 40));
		// The give-up comes at least 30 simulated seconds after sending, and no success is logged.
		Assert.True(Time.time - sent >= 30);
		Assert.False(Logged("submission details"));
	}

	/// <summary>
	/// rifles map to item slots 10, 11 and 12 and pistols to 20 and 21; Items fills those slots so
	/// the lookups can be checked by identity.
	/// </summary>
	const string Config = "{\"version\":1,\"MaxUpgradeLevel\":2,\"coinmultipliers\":[1,2],\"honormultipliers\":[1,3]," +
		"\"collections\":[{\"name\":\"rifles\",\"items\":[10,11,12]},{\"name\":\"pistols\",\"items\":[20,21]}]}";

	static InventoryItem[] Items()
	{
		// Thirty fresh items, so Assert.Same can tell which slot a lookup returned.
		InventoryController.itemList = Enumerable.Range(0, 30).Select(i => new InventoryItem()).ToArray();
		return InventoryController.itemList;
	}

	[Fact]
	public void ProgressionConfigLoadsAfterRetryAndAnswersLookups()
	{
		Start();
		InventoryItem[] items = Items();
		using TestServer server = new TestServer((n, path) => n == 1 ? (500, "") : (200, Config));
		SpawnableProgressionManager m = World.Create<SpawnableProgressionManager>("SPM", x => x.url = server.Url + "prConfig");
		// Before any config has loaded, lookups return null instead of throwing.
		Assert.Null(SpawnableProgressionManager.GetItem("rifles", 0));
		Assert.Null(SpawnableProgressionManager.GetNextItem(20));
		Assert.True(World.RunUntil(SpawnableProgressionManager.IsInit, 120));

		// The first answer was an error, so the config came with a retry (or more, when a slow machine made one time out).
		Assert.True(server.Count >= 2);
		// The retry asks for the configured url with "_v1.txt" appended.
		Assert.Equal("/prConfig_v1.txt", server[1].path);
		Assert.Equal(2, SpawnableProgressionManager.MaxUpgradeLevel);
		// Index 1 of rifles is slot 11; index 3 is past the three rifles and gives null, as does
		// an unknown collection.
		Assert.Same(items[11], SpawnableProgressionManager.GetItem("rifles", 1));
		Assert.Null(SpawnableProgressionManager.GetItem("rifles", 3));
		Assert.Null(SpawnableProgressionManager.GetItem("shotguns", 0));
		Assert.Same(items[21], SpawnableProgressionManager.GetNextItem(20));
		// 12 is the last rifle, so there is no next item.
		Assert.Null(SpawnableProgressionManager.GetNextItem(12));

		// A second manager is destroyed within two frames; the first stays alive, and the second's
		// url is never requested.
		SpawnableProgressionManager second = World.Create<SpawnableProgressionManager>("SPM", x => x.url = server.Url + "other");
		World.RunFrames(2);
		Assert.True(second == null);
		Assert.True(m);
		Assert.DoesNotContain(Enumerable.Range(0, server.Count), i => server[i].path.StartsWith("/other"));
	}

	[Fact]
	public void ProgressionConfigRejectsBadConfigAndKeepsTheOld()
	{
		Start();
		InventoryItem[] items = Items();
		using TestServer server = new TestServer((n, path) => (200, Config));
		SpawnableProgressionManager m = World.Create<SpawnableProgressionManager>("SPM", x => x.url = server.Url + "prConfig");
		Assert.True(World.RunUntil(SpawnableProgressionManager.IsInit, 120));

		// Each variant changes one thing: MaxUpgradeLevel 3, MaxUpgradeLevel -1, honormultipliers
		// as a number instead of an array, and collections as an object instead of an array.
		string[] bad = {
			Config.Replace("\"MaxUpgradeLevel\":2", "\"MaxUpgradeLevel\":3"),
			Config.Replace("\"MaxUpgradeLevel\":2", "\"MaxUpgradeLevel\":-1"),
			Config.Replace("\"honormultipliers\":[1,3]", "\"honormultipliers\":5"),
			Config.Replace("\"collections\":[", "\"collections\":{\"a\":[").Replace("]}]}", "]}]}}"),
		};
		foreach (string json in bad)
		{
			m.LoadFromJson(json);
			Assert.Equal(2, SpawnableProgressionManager.MaxUpgradeLevel);
			Assert.Same(items[10], SpawnableProgressionManager.GetItem("rifles", 0));
		}
		// Each rejected config logs exactly one rejection line.
		Assert.Equal(bad.Length, World.Log.Count(l => l == "Log: progression config rejected"));
		// A missing key throws before anything is replaced.
		Assert.ThrowsAny<Exception>(() => m.LoadFromJson(Config.Replace("\"coinmultipliers\"", "\"coins\"")));
		Assert.Same(items[12], SpawnableProgressionManager.GetNextItem(11));
	}

	[Fact]
	public void ProgressionConfigRetriesOnErrorAndTimeoutUpToMaxRetries()
	{
		Start();
		using TestServer server = new TestServer((n, path) => n == 1 ? (500, "") : (0, null));
		// RetryDelay is static, so it is put back to 10 in finally for the other tests.
		SpawnableProgressionManager.RetryDelay = 2;
		try
		{
			float start = Time.time;
			World.Create<SpawnableProgressionManager>("SPM", x => x.url = server.Url + "prConfig");
			// The error is retried, then each attempt without an answer after RetryDelay seconds: MaxRetries retries in all.
			Assert.True(World.RunUntil(() => server.Count == 1 + SpawnableProgressionManager.MaxRetries, 120));
			// At least two RetryDelay waits must pass, which with a delay of 2 is 3.9 s after the
			// 0.1 s tolerance.
			Assert.True(Time.time - start > 2 * SpawnableProgressionManager.RetryDelay - 0.1f);
			// After MaxRetries retries no further request is made, even within another 5 seconds.
			Assert.False(World.RunUntil(() => server.Count > 1 + SpawnableProgressionManager.MaxRetries, 5));
			Assert.False(SpawnableProgressionManager.IsInit());
		}
		finally { SpawnableProgressionManager.RetryDelay = 10; }
	}

	[Fact]
	public void SignedDataVerifiesMd5OfTheJoinedFields()
	{
		Start();
		SignedData d = new SignedData { version = 3, displayName = "Ann", xp = 1200, clan = "Wolves", key = "8806863799e42d9b36c45b154d98190b" };
		// The check passes only with these exact arguments. Changing the second argument or the xp
		// field makes it fail, and the failure logs a warning with the key.
		Assert.True(d.verify(42, 2, "secret"));
		Assert.False(d.verify(42, 1, "secret"));
		d.xp = 9999;
		Assert.False(d.verify(42, 2, "secret"));
		Assert.Contains("Warning: Verification failed: 8806863799e42d9b36c45b154d98190b", World.Log);
	}

	[Fact]
	public void MatchStatsCountsStatsAndRewardsAndResetGivesAFreshOne()
	{
		Start();
		World.Create<ClientScript>("Client");
		MatchStats stats = new MatchStats();
		ClientScript.matchStats = stats;
		stats.logStat("Headshot Streak", 10, 1);
		stats.logStat("Headshot Streak", 15, 2);
		stats.logReward("MVP Award", 100, 5);
		StatItem streak = (StatItem)stats.specialStats["Headshot Streak"];
		// Two logStat calls for the same name add up: count 2, xp 10 + 15 = 25, honors 1 + 2 = 3.
		Assert.Equal((2, 25, 3), (streak.count, streak.xp, streak.honors));
		StatItem mvp = (StatItem)stats.rewards["MVP Award"];
		Assert.Equal((1, 100, 5), (mvp.count, mvp.xp, mvp.honors));
		// Rewards are kept in a separate table from special stats.
		Assert.False(stats.rewards.Contains("Headshot Streak"));

		stats.reset();
		// reset puts a new MatchStats into ClientScript.matchStats instead of clearing the old
		// one.
		Assert.NotSame(stats, ClientScript.matchStats);
		Assert.Empty(ClientScript.matchStats.specialStats);
	}

	[Fact]
	public void AnnouncerPlaysTheTeamsClipThroughTheCamera()
	{
		Start();
		AudioClip blue = new AudioClip { name = "blue" }, red = new AudioClip { name = "red" };
		CameraControllerScript cam = World.Create<CameraControllerScript>("Main Camera", c =>
		{
			c.mainCamera = c.gameObject.AddComponent<Camera>();
			c.gameObject.AddComponent<AudioSource>();
		});
		List<AudioClip> played = cam.GetComponent<AudioSource>().played;
		// With no GlobalAudio in the scene yet, play does nothing.
		GlobalAudio.play(0, 0);
		Assert.Empty(played);

		World.Create<GlobalAudio>("Announcer", g => { g.team1 = new[] { blue }; g.team2 = new[] { red }; });
		GlobalAudio second = World.Create<GlobalAudio>("Announcer", g => { g.team1 = new[] { red }; g.team2 = new[] { blue }; });
		World.RunFrames(1);
		// The second announcer is destroyed, so the first one's clips answer: team index 0 gets
		// blue and team index 1 gets red.
		Assert.True(second == null);
		GlobalAudio.play(0, 0);
		GlobalAudio.play(0, 1);
		Assert.Equal(new[] { blue, red }, played);
		// The third argument delays playback: the clip has not played after 0.9 s but has by 1.1
		// s.
		GlobalAudio.play(0, 1, 1f);
		World.RunSeconds(0.9f);
		Assert.Equal(2, played.Count);
		World.RunSeconds(0.2f);
		Assert.Equal(new[] { blue, red, red }, played);
	}

	[Fact]
	public void SpawnPointSorterPutsHigherPriorityFirst()
	{
		Start();
		ArrayList points = new ArrayList();
		foreach (int p in new[] { 1, 5, 3 }) points.Add(World.Create<SpawnPoint>("Spawn" + p, s => s.priority = p));
		points.Sort(new SpawnPointSorter());
		// The sort is by descending priority: 1, 5, 3 becomes 5, 3, 1.
		Assert.Equal(new[] { 5, 3, 1 }, points.Cast<SpawnPoint>().Select(s => s.priority));
		// Comparing against something that is not a SpawnPoint returns 0.
		Assert.Equal(0, new SpawnPointSorter().Compare(points[0], "not a spawn point"));
	}
}
