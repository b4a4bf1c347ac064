using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Territory mode: teams earn objective score for captured points, and on a time or score limit the
/// top team (or top three players when there are no teams) is declared the winner.
/// </summary>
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
			// The capture duration is set on server and client alike, so both agree on the value
			// written into objective slots 3 and 4 at capture time.
			ObjectiveBased_GameMode.completionTime = 10;
		}
		if (NetworkFunctions.network.isClient)
		{
			ObjectiveBased_GameMode.completionTime = 10;
		}
	}

	public override void OnMatchBegin()
	{
		// These mirror the shared state counters, so a client that joins mid-match starts from the
		// current counts instead of zero.
		this.redCaptures = base.getState("redCaptures");
		this.blueCaptures = base.getState("blueCaptures");
		LogMgr.Log("OnMatchBegin");
	}

	public override void OnRoundBegin()
	{
		LogMgr.Log("OnRoundBegin");
	}

	public override void OnRoundEnd(int winner)
	{
		string str = RuntimeServices.op_Addition("OnRoundEnd: ", winner);
		LogMgr.Log(str);
	}

	public override void OnMatchEnd(int winner)
	{
		string str = RuntimeServices.op_Addition("OnMatchEnd: ", winner);
		LogMgr.Log(str);
		if (NetworkFunctions.network.isServer)
		{
			// The top three by score get fixed rewards, and this happens on the server only, so
			// each reward is granted once.
			base.rewardPlayer(base.getPlayerIDByScore(0), "MVP Award", 20, 15);
			base.rewardPlayer(base.getPlayerIDByScore(1), "2nd Place Award", 10, 10);
			base.rewardPlayer(base.getPlayerIDByScore(2), "3rd Place Award", 5, 5);
		}
	}

	public override void OnUpdate()
	{
		if (NetworkFunctions.network.isServer && Extensions.get_length(GameModeController.objectives) > 0)
		{
			string str = null;
			ObjectiveObject[] objectiveObjectArray = GameModeController.objectives;
			int num = objectiveObjectArray.Length;
			for (int i = 0; i < num; i++)
			{
				// Only the first 12 characters of the tag are compared, so a name like
				// "CapturePoint2" still counts as a capture point.
				if (Extensions.get_length(objectiveObjectArray[i].tagName) > 12)
				{
					str = objectiveObjectArray[i].tagName.Substring(0, 12);
				}
				else
				{
					str = objectiveObjectArray[i].tagName;
				}
				if (str == "CapturePoint")
				{
					objectiveObjectArray[i].OnUpdate();
				}
			}
		}
		if (NetworkFunctions.network.isServer)
		{
			// A score-limit win is checked before time expiry, so a match that hits both limits on
			// the same frame ends through the score path.
			if (base.isScoreLimit())
			{
				if (gameMode.teams == 0)
				{
					base.declareWinner(base.getPlayerIDByScore(0), base.getPlayerIDByScore(1), base.getPlayerIDByScore(2));
					return;
				}
				base.declareWinner(base.getTopScoringTeam());
				return;
			}
			if (base.isTimeExpired())
			{
				if (gameMode.teams == 0)
				{
					base.declareWinner(base.getPlayerIDByScore(0), base.getPlayerIDByScore(1), base.getPlayerIDByScore(2));
					return;
				}
				base.declareWinner(base.getTopScoringTeam());
				return;
			}
		}
		// Majority holds 2 when red holds more points and 1 when blue holds more. The leading team
		// gains its capture count once per second, for example 3 points per second with three
		// points held.
		if (base.getState("Majority") == 2)
		{
			if (Time.time > this.tick)
			{
				if (NetworkFunctions.network.isServer)
				{
					base.addScore(1, base.getState("redCaptures"));
				}
				// The tick advances on clients too, so they follow the same one-second cadence,
				// but only the server adds score.
				this.tick = Time.time + 1f;
			}
		}
		else if (base.getState("Majority") == 1 && Time.time > this.tick)
		{
			if (NetworkFunctions.network.isServer)
			{
				base.addScore(0, base.getState("blueCaptures"));
			}
			this.tick = Time.time + 1f;
		}
	}

	public override void OnObjectiveActivated(ObjectiveObject o)
	{
		string str = RuntimeServices.op_Addition("OnObjectiveActivated: ", o.id);
		LogMgr.Log(str);
		Player player = base.findPlayer(o.playerActivated);
		ControlPoint controlPoint = o as ControlPoint;
		int[] registrationList = null;
		// Team 1 gets the red message and red scoring, team 0 the blue; a player on any other team
		// changes nothing.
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
					// Team 1 fills slot 4 with the completion time and clears slot 3; team 0 does
					// the reverse in slot 3.
					o.setValue(4, (int)ObjectiveBased_GameMode.completionTime);
					o.setValue(3, 0);
					o.setState(5);
					base.addScore(1, 10);
					// Each player registered for the capturing team gets a capture, a reward and
					// 10 player score.
					registrationList = o.getRegistrationList(1);
					if (registrationList != null)
					{
						int[] numArray = registrationList;
						int num = numArray.Length;
						for (int i = 0; i < num; i++)
						{
							base.addPlayerCapture(numArray[i], 1);
							base.rewardPlayer(numArray[i], "Control Points", 3, 5);
							base.addPlayerScore(numArray[i], 10);
						}
					}
					base.incrementState("redCaptures");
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
				base.addScore(0, 10);
				registrationList = o.getRegistrationList(0);
				if (registrationList != null)
				{
					int[] numArray2 = registrationList;
					int num2 = numArray2.Length;
					for (int j = 0; j < num2; j++)
					{
						base.addPlayerCapture(numArray2[j], 1);
						base.rewardPlayer(numArray2[j], "Control Points", 3, 5);
						base.addPlayerScore(numArray2[j], 10);
					}
				}
				base.incrementState("blueCaptures");
			}
		}
	}

	public override void OnObjectiveCancelled(ObjectiveObject o)
	{
		string str = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Capture Point ", o.id), " Canceled by "), o.playerCancelled);
		LogMgr.Log(str);
		Player player = base.findPlayer(o.playerCancelled);
		ControlPoint controlPoint = o as ControlPoint;
		int[] registrationList = null;
		// A team 1 player cancelling removes 10 from team 0 and decrements blueCaptures, so the
		// neutralised point is taken off the other team's count.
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
					base.addScore(0, -10);
					registrationList = o.getRegistrationList(1);
					if (registrationList != null)
					{
						int[] numArray = registrationList;
						int num = numArray.Length;
						for (int i = 0; i < num; i++)
						{
							base.addPlayerScore(numArray[i], 10);
						}
					}
					base.decrementState("blueCaptures");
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
				base.addScore(1, -10);
				registrationList = o.getRegistrationList(0);
				if (registrationList != null)
				{
					int[] numArray2 = registrationList;
					int num2 = numArray2.Length;
					for (int j = 0; j < num2; j++)
					{
						base.addPlayerScore(numArray2[j], 10);
					}
				}
				base.decrementState("redCaptures");
			}
		}
	}

	public override void OnObjectiveCompleted(ObjectiveObject o)
	{
	}

	public override void OnObjectiveFailed(ObjectiveObject o)
	{
		string str = RuntimeServices.op_Addition("OnObjectiveFailed: ", o.id);
		LogMgr.Log(str);
	}

	public override void OnObjectiveRestarted(ObjectiveObject o)
	{
		string str = RuntimeServices.op_Addition("OnObjectiveRestarted: ", o.id);
		LogMgr.Log(str);
	}

	public override void OnStateChanged(string name, int state)
	{
		string str = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("OnStateChanged: ", name), ", "), state);
		LogMgr.Log(str);
		if (name == "redCaptures" || name == "blueCaptures")
		{
			// A tie, including 0 to 0, sets Majority to 0, and then neither team gains per-second
			// score.
			if (base.getState("redCaptures") > base.getState("blueCaptures"))
			{
				if (NetworkFunctions.network.isServer)
				{
					base.setState("Majority", 2);
				}
			}
			else if (base.getState("blueCaptures") <= base.getState("redCaptures"))
			{
				if (NetworkFunctions.network.isServer)
				{
					base.setState("Majority", 0);
				}
			}
			else if (NetworkFunctions.network.isServer)
			{
				base.setState("Majority", 1);
			}
			this.redCaptures = base.getState("redCaptures");
			this.blueCaptures = base.getState("blueCaptures");
		}
		string str1 = RuntimeServices.op_Addition(RuntimeServices.op_Addition(base.getState("redCaptures"), " "), base.getState("blueCaptures"));
		LogMgr.Log(str1);
	}

	public override void OnDestroyPlayer(int p, bool left)
	{
		string str = null;
		if (Extensions.get_length(GameModeController.objectives) > 0)
		{
			str = null;
			ObjectiveObject[] objectiveObjectArray = GameModeController.objectives;
			int num = objectiveObjectArray.Length;
			for (int i = 0; i < num; i++)
			{
				if (Extensions.get_length(objectiveObjectArray[i].tagName) > 12)
				{
					str = objectiveObjectArray[i].tagName.Substring(0, 12);
				}
				else
				{
					str = objectiveObjectArray[i].tagName;
				}
				if (str == "CapturePoint")
				{
					ControlPoint component = (ControlPoint)objectiveObjectArray[i].GetComponent(typeof(ControlPoint));
					if (component != null)
					{
						// A client reports the death to the point, while the server removes the
						// player's registration, so the player no longer counts toward a capture.
						if (NetworkFunctions.network.isClient)
						{
							component.playerDied(base.findPlayer(p).networkPlayerController.thePlayerController);
						}
						else if (NetworkFunctions.network.isServer)
						{
							component.unregisterPlayer(p);
						}
						if (p == ClientScript.playerID)
						{
							string playerName = base.findPlayer(p).playerName;
							string str1 = RuntimeServices.op_Addition(playerName, " Died in Zone");
							LogMgr.Log(str1);
						}
					}
				}
			}
		}
	}
}
