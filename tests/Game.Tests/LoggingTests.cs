using StandIn;
using UnityEngine;
using Xunit;

public class LoggingTests
{
	[Fact]
	public void CategoryLogPrintsOnlyWhenOnAndKeepsStateAcrossWakes()
	{
		World.Reset();
		// Before a LogMgr wakes, every category is off.
		LogMgr.Log("early");
		LogMgr.LogWarning("early");
		LogMgr.LogError("early");
		Assert.Empty(World.Log);
		// The serialized array is shorter than the enum: the missing categories are filled, switched off.
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = new[] { new ActiveLog("General") { enabled = true }, new ActiveLog("GUI") { enabled = true } });
		LogMgr.Log("general");
		LogMgr.LogWarning(LogCategory.GUI, "gui");
		LogMgr.LogError(LogCategory.PlayerController, "player");
		Assert.Contains("Warning: gui", World.Log);
		Assert.DoesNotContain("Error: player", World.Log);

		// A LogMgr that wakes again keeps each category's on/off state over its own serialized one.
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = new[] { new ActiveLog("General") { enabled = false } });
		LogMgr.LogError("still on");
		LogMgr.Log(LogCategory.Network, "network");
		Assert.Contains("Error: still on", World.Log);
		Assert.DoesNotContain("Log: network", World.Log);
	}
}
