using System;
using UnityEngine;

/// <summary>
/// Holds the network state of this process. network is never null: until a connection is made
/// this process is not a client.
/// </summary>
public class NetworkFunctions
{
	public static NetworkFunctions network = new NetworkFunctions();

	public bool isClient;

	public bool isServer;

	// The type of the connection in use.
	public Type ConnectionType;

	// The engine's network view the commands go through.
	public NetworkView view;

	public virtual void RPC(GameNetworkCommand command, RPCMode mode, params object[] args)
	{
		if (view == null) view = new GameObject("Network").AddComponent<NetworkView>();
		view.RPC(command.ToString(), mode, args);
	}
}
