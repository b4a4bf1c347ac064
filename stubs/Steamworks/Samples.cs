// Stand-in for the Steamworks.NET sample scripts the game uses (global namespace): SteamManager.Initialized, the
// SpaceWar sample's EClientGameState and SteamStatsAndAchievements with the game's own OnReady. The stats service is
// not rebuilt: the stats object keeps the game state it was told and whether the sign-in told it that it is ready.
using System;
using UnityEngine;

public static class SteamManager
{
	/// The stand-in Steam client runs when the STANDIN_STEAM setting names a Steam id.
	public static bool Initialized { get { return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_STEAM")); } }
}

public enum EClientGameState { k_EClientGameActive }

public class SteamStatsAndAchievements : MonoBehaviour
{
	public EClientGameState gameState;
	public bool ready;

	public void OnGameStateChange(EClientGameState eNewState) { gameState = eNewState; }

	public void OnReady() { ready = true; }
}
