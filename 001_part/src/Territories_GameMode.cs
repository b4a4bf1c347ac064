/*
 * Runs a territory game mode in which blue (team 0) and red (team 1) capture points and score by
 * holding them. Captures and neutralisations arrive through OnObjectiveActivated and
 * OnObjectiveCancelled. On the server these adjust team and player scores and the redCaptures and
 * blueCaptures states. OnStateChanged turns those counts into a Majority state, and OnUpdate gives
 * the leading team one point per held point each second. The server also updates capture point
 * objectives and ends the match on the score limit or on time expiry, while clients print the
 * capture messages.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Territories_GameMode : ObjectiveBased_GameMode
{
	public int redCaptures;

	public int blueCaptures;

	private float tick;

	public Territories_GameMode()
	{
	}

	public override void OnMatchAwake()
	{
		LogMgr.Log("OnMatchAwake");
		if (NetworkFunctions.network.isServer)
		{
			// Server and client both set the same completion time of 10, which
			// OnObjectiveActivated writes into each captured point.
			ObjectiveBased_GameMode.completionTime = 10;
		}
		if (NetworkFunctions.network.isClient)
		{
			ObjectiveBased_GameMode.completionTime = 10;
		}
	}

	public override void OnMatchBegin()
	{
		this.redCaptures = getState("redCaptures");
		this.blueCaptures = getState("blueCaptures");
		LogMgr.Log("OnMatchBegin");
	}

	public override void OnRoundBegin()
	{
		LogMgr.Log("OnRoundBegin");
	}

	public override void OnRoundEnd(int winner)
	{
		LogMgr.Log(RuntimeServices.op_Addition("OnRoundEnd: ", winner));
	}

	public override void OnMatchEnd(int winner)
	{
		LogMgr.Log(RuntimeServices.op_Addition("OnMatchEnd: ", winner));
		if (NetworkFunctions.network.isServer)
		{
			// The three highest scorers get decreasing rewards: 20/15, then 10/10, then 5/5.
			rewardPlayer(getPlayerIDByScore(0), "MVP Award", 20, 15);
			rewardPlayer(getPlayerIDByScore(1), "2nd Place Award", 10, 10);
			rewardPlayer(getPlayerIDByScore(2), "3rd Place Award", 5, 5);
		}
	}

	public override void OnUpdate()
	{
		if (NetworkFunctions.network.isServer && Extensions.get_length(GameModeController.objectives) > 0)
		{
			string tagPrefix = null;
			ObjectiveObject[] objectives = GameModeController.objectives;
			int count = objectives.Length;
			for (int i = 0; i < count; i++)
			{
				// Compares only the first 12 characters, the length of "CapturePoint", so a tag
				// such as CapturePoint3 matches; shorter tags are compared whole.
				if (Extensions.get_length(objectives[i].tagName) > 12)
				{
					tagPrefix = objectives[i].tagName.Substring(0, 12);
				}
				else
				{
					tagPrefix = objectives[i].tagName;
				}
				if (tagPrefix == "CapturePoint")
				{
					objectives[i].OnUpdate();
				}
			}
		}
		if (NetworkFunctions.network.isServer)
		{
			if (isScoreLimit())
			{
				// When gameMode.teams is 0, the top three players are declared winners; otherwise
				// the top scoring team wins. Returning here skips the per-second scoring for this
				// update.
				if (gameMode.teams == 0)
				{
					declareWinner(getPlayerIDByScore(0), getPlayerIDByScore(1), getPlayerIDByScore(2));
					return;
				}
				declareWinner(getTopScoringTeam());
				return;
			}
			if (isTimeExpired())
			{
				if (gameMode.teams == 0)
				{
					declareWinner(getPlayerIDByScore(0), getPlayerIDByScore(1), getPlayerIDByScore(2));
					return;
				}
				declareWinner(getTopScoringTeam());
				return;
			}
		}
		// Majority 2 means red holds more points and 1 means blue does. Each second the server
		// adds that team's capture count to its score, so red holding 3 points gains 3 per second;
		// clients only advance the timer.
		if (getState("Majority") == 2)
		{
			if (Time.time > this.tick)
			{
				if (NetworkFunctions.network.isServer)
				{
					addScore(1, getState("redCaptures"));
				}
				this.tick = Time.time + 1f;
			}
		}
		else if (getState("Majority") == 1 && Time.time > this.tick)
		{
			if (NetworkFunctions.network.isServer)
			{
				addScore(0, getState("blueCaptures"));
			}
			this.tick = Time.time + 1f;
		}
	}

	public override void OnObjectiveActivated(ObjectiveObject o)
	{
		LogMgr.Log(RuntimeServices.op_Addition("OnObjectiveActivated: ", o.id));
		Player player = findPlayer(o.playerActivated);
		ControlPoint controlPoint = o as ControlPoint;
		int[] registrationList = null;
		// Only teams 0 and 1 are handled, so a player on any other team changes nothing.
		if (player.teamID != 0)
		{
			if (player.teamID != 1)
			{
				return;
			}
			else
			{
				if (NetworkFunctions.network.isClient)
				{
					GameControllerScript.printMessage(Language.getText("Game Mode", "^1 Captured by ^2").Replace("^1", Language.getText("Game Mode", controlPoint.captureName)).Replace("^2", GameControllerScript.theHudController.getTeamName(player.teamID)), Color.red);
				}
				if (NetworkFunctions.network.isServer)
				{
					// A red capture fills value slot 4 with the completion time, clears slot 3 and
					// sets state 5; a blue capture mirrors this with slot 3 and state 4.
					o.setValue(4, (int)ObjectiveBased_GameMode.completionTime);
					o.setValue(3, 0);
					o.setState(5);
					addScore(1, 10);
					// Each team 1 player registered on the point gets a capture, a reward and 10
					// personal score.
					registrationList = o.getRegistrationList(1);
					if (registrationList != null)
					{
						for (int i = 0; i < registrationList.Length; i++)
						{
							addPlayerCapture(registrationList[i], 1);
							rewardPlayer(registrationList[i], "Control Points", 3, 5);
							addPlayerScore(registrationList[i], 10);
						}
					}
					// redCaptures is the count that OnUpdate adds to red's score each second.
					incrementState("redCaptures");
				}
			}
		}
		else
		{
			if (NetworkFunctions.network.isClient)
			{
				GameControllerScript.printMessage(Language.getText("Game Mode", "^1 Captured by ^2").Replace("^1", Language.getText("Game Mode", controlPoint.captureName)).Replace("^2", GameControllerScript.theHudController.getTeamName(player.teamID)), Color.blue);
			}
			if (NetworkFunctions.network.isServer)
			{
				o.setValue(3, (int)ObjectiveBased_GameMode.completionTime);
				o.setValue(4, 0);
				o.setState(4);
				addScore(0, 10);
				registrationList = o.getRegistrationList(0);
				if (registrationList != null)
				{
					for (int j = 0; j < registrationList.Length; j++)
					{
						addPlayerCapture(registrationList[j], 1);
						rewardPlayer(registrationList[j], "Control Points", 3, 5);
						addPlayerScore(registrationList[j], 10);
					}
				}
				incrementState("blueCaptures");
			}
		}
	}

	public override void OnObjectiveCancelled(ObjectiveObject o)
	{
		LogMgr.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Capture Point ", o.id), " Canceled by "), o.playerCancelled));
		Player player = findPlayer(o.playerCancelled);
		ControlPoint controlPoint = o as ControlPoint;
		int[] registrationList = null;
		// A team 1 player cancelling neutralises a blue point: the values and state reset, blue
		// loses 10, blueCaptures drops, and registered team 1 players gain 10 score. A team 0
		// player cancelling mirrors this against red.
		if (player.teamID != 0)
		{
			if (player.teamID != 1)
			{
				return;
			}
			else
			{
				if (NetworkFunctions.network.isClient)
				{
					GameControllerScript.printMessage(Language.getText("Game Mode", "^1 neutralized").Replace("^1", Language.getText("Game Mode", controlPoint.captureName)), Color.white);
				}
				if (NetworkFunctions.network.isServer)
				{
					o.setValue(3, 0);
					o.setValue(4, 0);
					o.setState(0);
					addScore(0, -10);
					registrationList = o.getRegistrationList(1);
					if (registrationList != null)
					{
						for (int i = 0; i < registrationList.Length; i++)
						{
							addPlayerScore(registrationList[i], 10);
						}
					}
					decrementState("blueCaptures");
				}
			}
		}
		else
		{
			if (NetworkFunctions.network.isClient)
			{
				GameControllerScript.printMessage(Language.getText("Game Mode", "^1 neutralized").Replace("^1", Language.getText("Game Mode", controlPoint.captureName)), Color.white);
			}
			if (NetworkFunctions.network.isServer)
			{
				o.setValue(3, 0);
				o.setValue(4, 0);
				o.setState(0);
				addScore(1, -10);
				registrationList = o.getRegistrationList(0);
				if (registrationList != null)
				{
					for (int j = 0; j < registrationList.Length; j++)
					{
						addPlayerScore(registrationList[j], 10);
					}
				}
				decrementState("redCaptures");
			}
		}
	}

	public override void OnObjectiveCompleted(ObjectiveObject o)
	{
	}

	public override void OnObjectiveFailed(ObjectiveObject o)
	{
		LogMgr.Log(RuntimeServices.op_Addition("OnObjectiveFailed: ", o.id));
	}

	public override void OnObjectiveRestarted(ObjectiveObject o)
	{
		LogMgr.Log(RuntimeServices.op_Addition("OnObjectiveRestarted: ", o.id));
	}

	public override void OnStateChanged(string name, int state)
	{
		LogMgr.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OnStateChanged: ", name), ", "), state));
		if (name == "redCaptures" || name == "blueCaptures")
		{
			// Red ahead sets Majority 2, a tie sets 0, and blue ahead sets 1; red 2 and blue 2
			// gives 0, so neither team scores per second.
			if (getState("redCaptures") > getState("blueCaptures"))
			{
				if (NetworkFunctions.network.isServer)
				{
					setState("Majority", 2);
				}
			}
			else if (getState("blueCaptures") <= getState("redCaptures"))
			{
				if (NetworkFunctions.network.isServer)
				{
					setState("Majority", 0);
				}
			}
			else if (NetworkFunctions.network.isServer)
			{
				setState("Majority", 1);
			}
			// The public fields mirror the states on every peer, while only the server writes
			// Majority.
			this.redCaptures = getState("redCaptures");
			this.blueCaptures = getState("blueCaptures");
		}
		LogMgr.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(getState("redCaptures"), " "), getState("blueCaptures")));
	}

	public override void OnDestroyPlayer(int p, bool left)
	{
		string tagPrefix = null;
		if (Extensions.get_length(GameModeController.objectives) > 0)
		{
			ObjectiveObject[] objectives = GameModeController.objectives;
			int count = objectives.Length;
			for (int i = 0; i < count; i++)
			{
				if (Extensions.get_length(objectives[i].tagName) > 12)
				{
					tagPrefix = objectives[i].tagName.Substring(0, 12);
				}
				else
				{
					tagPrefix = objectives[i].tagName;
				}
				if (tagPrefix == "CapturePoint")
				{
					ControlPoint controlPoint = objectives[i].GetComponent<ControlPoint>();
					if (controlPoint != null)
					{
						// Clients tell each capture point that the player's controller died, and
						// the server removes the player from the point's registration; capture
						// points without a ControlPoint component are skipped.
						if (NetworkFunctions.network.isClient)
						{
							controlPoint.playerDied(findPlayer(p).networkPlayerController.thePlayerController);
						}
						else if (NetworkFunctions.network.isServer)
						{
							controlPoint.unregisterPlayer(p);
						}
						if (p == ClientScript.playerID)
						{
							string playerName = findPlayer(p).playerName;
							LogMgr.Log(RuntimeServices.op_Addition(playerName, " Died in Zone"));
						}
					}
				}
			}
		}
	}
}
