using System;

// A player's record in the match, kept in ClientScript.players by player id.
[Serializable]
public class Player
{
	public int id = -1;
	public string playerName = string.Empty;
	public int teamID = -1;
	// The character type; type 8 always shows the blue team's grenade model.
	public int typeID;
	public int level;
	// 1 is an admin.
	public int adminRole;
	public int infantryClass;
	public int score;
	public int kills;
	public int streak;
	// The player's current health.
	public int damage;
	public bool isDead;
	public bool isFriend;
	public bool isClan;
	// The last time the player entered or left a vehicle.
	public float exitOperableTimer;
	public InventoryItem[] equipedItems;
	[NonSerialized]
	public NetworkPlayerScript networkPlayerController;
}
