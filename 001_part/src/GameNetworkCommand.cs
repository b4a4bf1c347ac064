// The commands the client sends to the game server through NetworkFunctions.network.RPC.
public enum GameNetworkCommand
{
	ATTEMPT_RELOAD,
	CHANGE_WEAPON,
	ATTEMPT_EXIT,
	CHARACTER_SPEAK,
	OPERABLE_SPAWN,
	UTILITY_ITEM_USE,
	MODIFY_PLAYER_HEALTH,
	PLAYER_HEALTH,
	CHAT_MESSAGE
}
