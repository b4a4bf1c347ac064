// The legacy network connection type; with it, health changes go out as MODIFY_PLAYER_HEALTH.
public class LegacyNetworkConnection
{
}
