using System;
using UnityEngine;

[Serializable]
public class MSConnectionClientSide : MonoBehaviour
{
	public static MSConnectionClientSide theInstance;

	public int regionIdx;
	public string trackingCode;
	public string accountServerName;
	public string interfaceServerName;
	public int interfaceServerPort = 80;
	public int interfaceServerSecurePort = 443;
	public string masterServerIP;
	public bool forceLoginIP;
	public bool useServerList;

	public virtual void Awake()
	{
		theInstance = this;
		// The client scene has loaded: the build target's servers, mirrors and language apply before the
		// other controllers wake.
		BuildTargetController.init();
	}

	public virtual void kickAntiHack(DataPointType type)
	{
		// TODO(issue 8): report the cheat to the master server and kick the player.
	}
}
