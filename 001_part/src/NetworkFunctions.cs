/// <summary>
/// Holds the network state of this process. network is never null: until a connection is made
/// this process is not a client.
/// </summary>
public class NetworkFunctions
{
	public static NetworkFunctions network = new NetworkFunctions();

	public bool isClient;
}
