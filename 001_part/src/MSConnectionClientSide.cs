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

	// What the platform login signs in with: the platform ("steam", "facebook"), its user id and its token.
	public string loginPlatform;
	public string platformUserID;
	public string platformToken;
	public string facebookID;

	public virtual void Awake()
	{
		theInstance = this;
		// The client scene has loaded: the build target's servers, mirrors and language apply before the
		// other controllers wake.
		BuildTargetController.init();
	}

	public virtual void Start()
	{
		// A Steam login waits for the Steam client, which answers with doPlatformLoginWithParams.
		if (LobbyController.loginMode == LoginMode.Steam) {
			Component steamClient = FindObjectOfType<RC_SteamClient>();
			steamClient.SendMessage("setMasterServer", gameObject);
			steamClient.SendMessage("LoginSteam");
		}
	}

	public virtual void setFacebookID(string id)
	{
		facebookID = id;
	}

	public virtual void DoFacebookLoginStandalone(string token)
	{
		doPlatformLoginWithParams(new string[] { "facebook", facebookID, token });
	}

	public virtual void doPlatformLoginWithParams(string[] parameters)
	{
		loginPlatform = parameters[0];
		platformUserID = parameters[1];
		platformToken = parameters[2];
	}

	// The cheat is reported as its data point and the client leaves.
	public virtual void kickAntiHack(DataPointType type)
	{
		AnalyticsManager.submitDataPoint(type);
		Application.Quit();
	}
}
