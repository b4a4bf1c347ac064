// Information about a received network message, like Unity's NetworkMessageInfo.
public struct GameNetworkMessageInfo
{
}
