/*
 * Tests the Territories game mode: a control point is captured when one team alone is registered
 * in its zone, neutralised when the other team drains the owner's timer, the team holding more
 * points gains its point count each second, and the match ends at the score limit or time limit.
 * Most tests build the match through Match, which resets World and ClientScript's static state,
 * installs a LogMgr with every category enabled and a HUD that records its messages, creates the
 * mode scene for the side named by GAME_NETWORK, and keeps the first two objectives as alpha and
 * bravo. The tests then change zone registrations directly instead of moving bodies, and advance
 * time through World.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

public class TerritoriesTests
{
	// The HUD's view, recording the messages the HUD prints with their colours.
	class MessageView : HUDCtrl
	{
		public readonly List<(string, Color)> messages = new List<(string, Color)>();
		/// <summary>
		/// Seconds and the last flag are ignored; only text and colour are kept, so tests can
		/// compare whole message sequences.
		/// </summary>
		public override void PrintMessage(string msg, Color color, float seconds, bool p) { messages.Add((msg, color)); }
	}

	/// <summary>
	/// Static fields filled by Match; they hold the objects of the most recent match only.
	/// </summary>
	static MessageView view;
	static ControlPoint alpha, bravo;

	// The match scene on one side (GAME_NETWORK), with the HUD and three players: 0 (this one) and 1 blue, 2 red.
	static Territories_GameMode Match(string network)
	{
		World.Reset();
		ClientScript.gameEnded = false;
		// Leader -1 means no leader yet; player 0 is this process's player.
		ClientScript.leader = -1;
		ClientScript.playerID = 0;
		ClientScript.matchStats = new MatchStats();
		ClientScript.players = new[] { new Player { id = 0, teamID = 0 }, new Player { id = 1, teamID = 0 }, new Player { id = 2, teamID = 1 } };
		World.Create<LogMgr>("LogMgr", m =>
		{
			m.activeLogs = new ActiveLog[(int)LogCategory.Length];
			// One enabled ActiveLog per LogCategory value, LogCategory.Length being their count.
			for (int i = 0; i < m.activeLogs.Length; i++) m.activeLogs[i] = new ActiveLog(((LogCategory)i).ToString()) { enabled = true };
		});
		view = World.Create<MessageView>("HUDCtrl");
		// The HUDController is disabled and prints through the recording view; the team names give
		// the "Blue" and "Red" in capture messages.
		GameControllerScript.theHudController = World.Create<HUDController>("HUD", h => { h.enabled = false; h.hud = view; h.teamNames = new[] { "Blue", "Red" }; });
		Environment.SetEnvironmentVariable("GAME_NETWORK", network);
		// The variable is set only while the mode scene is created and is cleared in finally even
		// if creation throws.
		try { GameModeScene.Create(); }
		finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
		// Objectives 0 and 1 are the points the messages call Alpha and Bravo.
		alpha = (ControlPoint)GameModeController.objectives[0];
		bravo = (ControlPoint)GameModeController.objectives[1];
		return (Territories_GameMode)GameControllerScript.gameModeController.mode;
	}

	// The host's match scene on each side; the player (blue) spawns in Alpha. Both sides: its progress shows, the marker
	// fills, the point is taken, and walking out (W) hides the progress and unregisters the player.
	[Fact]
	public void StandingInAZoneCapturesItFromPlay()
	{
		// Each side loads the full client scene; only the last one, "both", stays loaded for the
		// checks after the loop.
		foreach (string network in new[] { "server", "client", "both" })
		{
			World.Reset();
			World.Create<LogMgr>("LogMgr", m => m.activeLogs = Array.ConvertAll(new int[(int)LogCategory.Length], i => new ActiveLog("") { enabled = true }));
			Scenes.Register();
			Environment.SetEnvironmentVariable("GAME_NETWORK", network);
			try { World.LoadScene("GameClient"); }
			finally { Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
			World.RunSeconds(1f);
			Assert.DoesNotContain(World.Log, l => l.StartsWith("Exception"));
			// Only the server counts who is in.
			Assert.Equal(network == "client" ? 0 : 1, GameModeController.objectives.Sum(o => o.registrations[0].Count));
		}
		HUDCtrl view = HUDCtrl.theInstance;
		Assert.Equal("MATCH BEGUN!", view.messageText.text);
		alpha = (ControlPoint)GameModeController.objectives.First(o => o.id == 0);
		HUDObject marker = alpha.GetComponent<HUDObject>();
		Assert.True(view.progressPanel.activeSelf);
		Assert.Equal("A", view.progressLetter.text);
		World.RunSeconds(4f);
		// A full capture takes ten seconds: five seconds after the scene starts, blue's single
		// player has filled the marker to 0.5.
		Assert.Equal((ControllingTeam.Team1, 1, 0, 0.5f), (marker.curTeam, marker.team1Count, marker.team2Count, marker.progress));

		World.RunSeconds(5f);
		Assert.Equal(("Alpha Captured by Blue", Color.blue), (view.messageText.text, view.messageText.color));
		Assert.Equal((4, 1f), (alpha.state, marker.progress));
		// The capture gives blue 10 points; the range allows one per-second gain landing within
		// the same run.
		Assert.InRange(ClientScript.teamScore[0], 10, 11);
		Assert.Equal(1, ((StatItem)ClientScript.matchStats.rewards["Control Points"]).count);
		// Holding W walks the player out of Alpha's zone.
		World.Hold(KeyCode.W);
		World.RunSeconds(1f);
		Assert.False(view.progressPanel.activeSelf);
		Assert.Empty(alpha.registrations[0]);
	}

	[Fact]
	public void ATeamAloneInAZoneCapturesIt()
	{
		Territories_GameMode mode = Match("both");
		// registrations[0] lists blue player ids and registrations[1] red ones.
		alpha.registrations[0].AddRange(new[] { 0, 1 });
		bravo.registrations[1].Add(2);
		World.RunSeconds(9f);
		// After 9 seconds Alpha is still neutral; by 10 seconds both points are taken.
		Assert.Equal(0, alpha.state);
		World.RunSeconds(1f);

		Assert.Equal(new[] { ("Alpha Captured by Blue", Color.blue), ("Bravo Captured by Red", Color.red) }, view.messages);
		// values[3] is blue's timer and values[4] red's; a capture fills the owner's to 10 and
		// leaves the other at 0.
		Assert.Equal((4, 10, 0), (alpha.state, alpha.values[3], alpha.values[4]));
		Assert.Equal((5, 0, 10), (bravo.state, bravo.values[3], bravo.values[4]));
		// One point each: a tie, so neither team gains per second.
		Assert.Equal(new[] { 10, 10 }, ClientScript.teamScore);
		Assert.Equal((1, 1, 0), (mode.blueCaptures, mode.redCaptures, mode.getState("Majority")));
		// Each player standing in a captured zone gets 10: players 0 and 1 for Alpha, player 2 for
		// Bravo.
		Assert.Equal(new[] { 10, 10, 10 }, Array.ConvertAll(ClientScript.players, p => p.score));
		// Only player 0, this process's player, took part in a capture, so one objective and one
		// reward of 3 xp and 5 honors are recorded.
		Assert.Equal(1, ClientScript.matchStats.objectivesActivated);
		StatItem reward = (StatItem)ClientScript.matchStats.rewards["Control Points"];
		Assert.Equal((1, 3, 5), (reward.count, reward.xp, reward.honors));
	}

	[Fact]
	public void AnOwnedPointIsNeutralisedWhenTheOtherTeamEmptiesItsTimer()
	{
		Territories_GameMode mode = Match("both");
		alpha.registrations[0].Add(1);
		World.RunSeconds(10f);
		Assert.Equal(4, alpha.state);
		alpha.registrations[0].Clear();
		alpha.registrations[1].Add(2);
		int blue = 0;
		// The loop keeps blue's score from the frame before each step, stopping at state 0 or
		// after 400 frames, so the next assertion compares the score just before and after the
		// neutralisation.
		for (int frame = 0; alpha.state != 0 && frame < 400; frame++)
		{
			blue = ClientScript.teamScore[0];
			World.Frame();
		}

		// messages[0] is the earlier blue capture.
		Assert.Equal(("Alpha neutralized", Color.white), view.messages[1]);
		Assert.Equal((0, 0), (alpha.values[3], alpha.values[4]));
		// Neutralising takes back the 10 points blue got for the capture and drops its capture
		// count to 0.
		Assert.Equal(blue - 10, ClientScript.teamScore[0]);
		Assert.Equal((0, 0), (mode.blueCaptures, mode.getState("Majority")));
		// Player 2 stays at 10 after the neutralisation.
		Assert.Equal(10, ClientScript.players[2].score);
		// Red goes on to fill its own timer.
		World.RunSeconds(1.1f);
		// Red's timer rises by one per second, so it is at 1 after 1.1 seconds.
		Assert.Equal(1, alpha.values[4]);
	}

	[Fact]
	public void TheTeamHoldingMorePointsGainsItsCountEachSecond()
	{
		Territories_GameMode mode = Match("server");
		mode.incrementState("redCaptures");
		mode.incrementState("redCaptures");
		mode.incrementState("blueCaptures");
		// Majority is 2 when red holds more points, 1 for blue and 0 on a tie.
		Assert.Equal(2, mode.getState("Majority"));
		World.RunSeconds(3f);
		// Red holds two points and gains 2 a second: 6 after three seconds.
		Assert.Equal(new[] { 0, 6 }, ClientScript.teamScore);

		mode.incrementState("blueCaptures");
		// Two each is a tie: no team gains, so the scores stay at 0 and 6.
		Assert.Equal(0, mode.getState("Majority"));
		World.RunSeconds(3f);
		Assert.Equal(new[] { 0, 6 }, ClientScript.teamScore);

		mode.incrementState("blueCaptures");
		Assert.Equal(1, mode.getState("Majority"));
		Assert.Equal((3, 2), (mode.blueCaptures, mode.redCaptures));
		World.RunSeconds(3f);
		// Blue holds three against two and gains 3 a second: 9 after three seconds, while red
		// stays at 6.
		Assert.Equal(new[] { 9, 6 }, ClientScript.teamScore);
	}

	[Fact]
	public void AtTheScoreLimitTheTopTeamWinsAndTheTopThreePlayersAreAwarded()
	{
		Match("server");
		// Scores 50, 40 and 30 put player 0 third.
		ClientScript.players[0].score = 30;
		ClientScript.players[1].score = 50;
		ClientScript.players[2].score = 40;
		World.RunFrames(2);
		Assert.False(ClientScript.gameEnded);
		// Red at 500 reaches the score limit, so one frame later the match ends with team 1
		// leading.
		ClientScript.teamScore[1] = 500;
		World.RunFrames(1);

		Assert.True(ClientScript.gameEnded);
		Assert.Equal(1, ClientScript.leader);
		// This process's player came third.
		StatItem award = (StatItem)Assert.Single(ClientScript.matchStats.rewards.Values);
		Assert.Equal(("3rd Place Award", 5, 5), (award.name, award.xp, award.honors));
		// The match has ended: it is not won again.
		World.RunFrames(2);
		// Later frames do not end the match again, so the award is counted once.
		Assert.Equal(1, award.count);
	}

	[Fact]
	public void WithoutTeamsTheTopPlayerWinsAndAtTimeOutTheTopTeamOrNoneOnATieOrTheTopPlayer()
	{
		// With no teams the leader is a player id: player 2 at 500 wins and player 0 at 499 is
		// second.
		Match("server").gameMode.teams = 0;
		ClientScript.players[2].score = 500;
		ClientScript.players[0].score = 499;
		World.RunFrames(1);
		Assert.Equal(2, ClientScript.leader);
		Assert.Equal("2nd Place Award", ((StatItem)Assert.Single(ClientScript.matchStats.rewards.Values)).name);

		// Red leads 7 to 3, then 7 to 7 is a tie and leaves the leader at -1.
		foreach (int[] scores in new[] { new[] { 3, 7 }, new[] { 7, 7 } })
		{
			// A time limit of 2 ends the match between 1.9 and 2.1 seconds.
			Match("server").gameMode.timeLimit = 2;
			ClientScript client = World.Create<ClientScript>("Client");
			ClientScript.teamScore = scores;
			World.RunSeconds(1.9f);
			Assert.False(ClientScript.gameEnded);
			// The HUD's clock counts the mode's time down.
			Assert.InRange(client.getTimeRemaining(), 0.05f, 0.2f);
			World.RunSeconds(0.2f);
			Assert.True(ClientScript.gameEnded);
			Assert.Equal(scores[0] == scores[1] ? -1 : 1, ClientScript.leader);
		}

		// Without teams, the top player wins at time-out too.
		GameMode mode = Match("server").gameMode;
		mode.teams = 0;
		mode.timeLimit = 2;
		// Player 1 has the highest score here, so it becomes the leader when time runs out.
		ClientScript.players[1].score = 5;
		World.RunSeconds(2.1f);
		Assert.Equal(1, ClientScript.leader);
	}

	[Fact]
	public void APlayerWhoDiesOrLeavesNoLongerCountsInTheZones()
	{
		// A client: the point is told that player 2 died.
		Match("client");
		GameObject body = new GameObject("Player 2");
		// An inactive body for player 2, its network script and controller linked both ways, is
		// what the client-side destroy step works from.
		body.SetActive(false);
		NetworkPlayerScript network = body.AddComponent<NetworkPlayerScript>();
		PlayerController player = body.AddComponent<PlayerController>();
		network.playerID = 2;
		network.thePlayerController = player;
		player.networkPlayerScript = network;
		ClientScript.players[2].networkPlayerController = network;
		alpha.registrations[1].Add(2);
		// With the flag false, on a client, player 2 is removed from Alpha's red list.
		GameControllerScript.gameModeController.OnDestroyPlayer(2, false);
		Assert.Empty(alpha.getRegistrationList(1));

		// The server: player 2 leaves; the others stay.
		Match("server");
		alpha.registrations[1].Add(2);
		bravo.registrations[0].Add(1);
		bravo.registrations[1].Add(2);
		// With the flag true, on the server, player 2 is removed from both points while player 1
		// stays registered in Bravo.
		GameControllerScript.gameModeController.OnDestroyPlayer(2, true);
		Assert.Equal((0, 0), (alpha.getRegistrationList(1).Length, bravo.getRegistrationList(1).Length));
		Assert.Equal(new[] { 1 }, bravo.getRegistrationList(0));
	}

	[Fact]
	public void AContestedZoneHoldsAndAnOwnerAloneDoesNotCaptureAgain()
	{
		Territories_GameMode mode = Match("server");
		alpha.registrations[0].Add(1);
		alpha.registrations[1].Add(2);
		World.RunSeconds(12f);
		// One player of each team contests the point: after 12 seconds neither timer has moved.
		Assert.Equal((0, 0, 0), (alpha.state, alpha.values[3], alpha.values[4]));

		// Red alone fills half its timer; then blue alone drains it, which neutralises nothing (nobody owned the
		// point), and fills its own: one capture, and none again while blue stays.
		alpha.registrations[0].Clear();
		// Red alone for five seconds fills half its timer, 5 of 10.
		World.RunSeconds(5f);
		alpha.registrations[1].Clear();
		alpha.registrations[0].Add(1);
		// Over 20 seconds blue drains red's 5 and then fills its own 10, capturing once; staying
		// on the owned point brings no second capture.
		World.RunSeconds(20f);
		Assert.Equal((4, 1, 0), (alpha.state, mode.blueCaptures, mode.redCaptures));
		// Player 1's 10 points come from that single capture.
		Assert.Equal(10, ClientScript.players[1].score);
	}
}
