/// <summary>
/// Holds one game session's settings and network endpoint as public fields, filled by one of two
/// constructors. The long constructor copies every field except id and ping; the short one sets
/// only endpoint, session ID, game type and map. getMaxPlayers returns playerLimit and can be
/// overridden.
/// </summary>
[System.Serializable]
public class GameSessionInfo
{
	/// <summary>
	/// Neither constructor sets id, so it stays 0 unless assigned directly.
	/// </summary>
	public int id;
	public int sessionID;
	public string name;
	public int map;
	public int gameType;
	public int teamCount;
	public int playerLimit;
	public int respawnLimit;
	public int scoreLimit;
	public int gameTime;
	public bool hasRadar;
	public int playerCount;
	public string opponent1;
	public string opponent2;
	public string address;
	public int port;
	/// <summary>
	/// Starts at -1, and neither constructor changes it.
	/// </summary>
	public int ping = -1;
	
	public GameSessionInfo(int sessionID, string theAddress, int thePort, string theName, int theMap, int theGameType, int theTeamCount, int thePlayerLimit, int theRespawnLimit, int theGameTime, int thescoreLimit, bool radar, int thePlayerCount, string opponent1, string opponent2)
	{
		this.sessionID = sessionID;
		address = theAddress;
		port = thePort;
		name = theName;
		map = theMap;
		gameType = theGameType;
		teamCount = theTeamCount;
		playerLimit = thePlayerLimit;
		respawnLimit = theRespawnLimit;
		gameTime = theGameTime;
		scoreLimit = thescoreLimit;
		hasRadar = radar;
		playerCount = thePlayerCount;
		this.opponent1 = opponent1;
		this.opponent2 = opponent2;
	}
	
	/// <summary>
	/// Leaves playerLimit at 0, so getMaxPlayers returns 0 for instances built this way.
	/// </summary>
	public GameSessionInfo(string theAddress, int thePort, int sessionID, int gameType, int map)
	{
		this.sessionID = sessionID;
		address = theAddress;
		port = thePort;
		this.gameType = gameType;
		this.map = map;
	}
	
	public virtual int getMaxPlayers()
	{
		return playerLimit;
	}
}
