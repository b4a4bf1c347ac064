/*
 * Connects the game to Steam: LoginSteam waits up to seven seconds for SteamManager, then requests
 * an auth session ticket into m_Ticket, or logs an error and quits. OnEnable registers Steamworks
 * callbacks that mostly log their payloads; when the ticket response reports OK, the Steam ID and
 * Base64 ticket go to masterServer for login. An authorized microtransaction starts
 * finalizePurchase, and validate and initPurchase likewise send HTTP requests whose path depends
 * on FeatureManager.appID.
 */
using System.Collections;
using Steamworks;
using UnityEngine;

internal class RC_SteamClient : MonoBehaviour
{
	public GameObject masterServer;

	public SteamStatsAndAchievements rcStats;

	/// <summary>
	/// Filled by GetAuthSessionTicket in LoginSteam; m_pcbTicket receives the number of bytes Steam
	/// wrote into it.
	/// </summary>
	private byte[] m_Ticket;

	private uint m_pcbTicket;

	private HAuthTicket m_HAuthTicket;

	private GameObject m_VoiceLoopback;

	/// <summary>
	/// Each handle is created in OnEnable and routes one Steam callback type to the matching
	/// handler below.
	/// </summary>
	protected Callback<SteamServersConnected_t> m_SteamServersConnected;

	protected Callback<SteamServerConnectFailure_t> m_SteamServerConnectFailure;

	protected Callback<SteamServersDisconnected_t> m_SteamServersDisconnected;

	protected Callback<ClientGameServerDeny_t> m_ClientGameServerDeny;

	protected Callback<IPCFailure_t> m_IPCFailure;

	protected Callback<LicensesUpdated_t> m_LicensesUpdated;

	protected Callback<ValidateAuthTicketResponse_t> m_ValidateAuthTicketResponse;

	protected Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;

	protected Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;

	protected Callback<GameWebCallback_t> m_GameWebCallback;

	private CallResult<EncryptedAppTicketResponse_t> OnEncryptedAppTicketResponseCallResult;

	private CallResult<StoreAuthURLResponse_t> OnStoreAuthURLResponseCallResult;

	private SteamStatsAndAchievements m_StatsAndAchievements;

	private IEnumerator LoginSteam()
	{
		// The loop rechecks every half second, so a Steam that never initializes makes it give up
		// after about 7.5 seconds.
		float timeout = Time.time + 7f;
		while (!SteamManager.Initialized)
		{
			if (Time.time > timeout)
			{
				break;
			}
			yield return new WaitForSeconds(0.5f);
		}
		// Checked again because the loop also exits on the timeout.
		if (SteamManager.Initialized)
		{
			m_Ticket = new byte[1024];
			// Steam answers later with GetAuthSessionTicketResponse, whose handler sends this
			// buffer on to the master server.
			m_HAuthTicket = SteamUser.GetAuthSessionTicket(m_Ticket, 1024, out m_pcbTicket);
			rcStats.OnReady();
		}
		else
		{
			Debug.LogError("Steam Login Failed!");
			// Disabling stops the component as well, since Application.Quit does nothing in the
			// editor.
			enabled = false;
			Application.Quit();
		}
	}

	private void OnEnable()
	{
		m_SteamServersConnected = Callback<SteamServersConnected_t>.Create(OnSteamServersConnected);
		m_SteamServerConnectFailure = Callback<SteamServerConnectFailure_t>.Create(OnSteamServerConnectFailure);
		m_SteamServersDisconnected = Callback<SteamServersDisconnected_t>.Create(OnSteamServersDisconnected);
		m_ClientGameServerDeny = Callback<ClientGameServerDeny_t>.Create(OnClientGameServerDeny);
		m_IPCFailure = Callback<IPCFailure_t>.Create(OnIPCFailure);
		m_LicensesUpdated = Callback<LicensesUpdated_t>.Create(OnLicensesUpdated);
		m_ValidateAuthTicketResponse = Callback<ValidateAuthTicketResponse_t>.Create(OnValidateAuthTicketResponse);
		m_MicroTxnAuthorizationResponse = Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
		m_GetAuthSessionTicketResponse = Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
		m_GameWebCallback = Callback<GameWebCallback_t>.Create(OnGameWebCallback);
		OnEncryptedAppTicketResponseCallResult = CallResult<EncryptedAppTicketResponse_t>.Create(OnEncryptedAppTicketResponse);
		OnStoreAuthURLResponseCallResult = CallResult<StoreAuthURLResponse_t>.Create(OnStoreAuthURLResponse);
		// Requires a SteamStatsAndAchievements in the loaded scene, as FindObjectOfType returns
		// null otherwise; it is told the game is active on every enable.
		m_StatsAndAchievements = Object.FindObjectOfType<SteamStatsAndAchievements>();
		m_StatsAndAchievements.OnGameStateChange(EClientGameState.k_EClientGameActive);
	}

	private void OnSteamServersConnected(SteamServersConnected_t pCallback)
	{
		LogMgr.Log("[" + 101 + " - SteamServersConnected]");
	}

	private void OnSteamServerConnectFailure(SteamServerConnectFailure_t pCallback)
	{
		LogMgr.Log("[" + 102 + " - SteamServerConnectFailure] - " + pCallback.m_eResult);
	}

	private void OnSteamServersDisconnected(SteamServersDisconnected_t pCallback)
	{
		LogMgr.Log("[" + 103 + " - SteamServersDisconnected] - " + pCallback.m_eResult);
	}

	private void OnClientGameServerDeny(ClientGameServerDeny_t pCallback)
	{
		LogMgr.Log("[" + 113 + " - ClientGameServerDeny] - " + pCallback.m_uAppID + " -- " + pCallback.m_unGameServerIP + " -- " + pCallback.m_usGameServerPort + " -- " + pCallback.m_bSecure + " -- " + pCallback.m_uReason);
	}

	private void OnIPCFailure(IPCFailure_t pCallback)
	{
		LogMgr.Log("[" + 117 + " - IPCFailure] - " + pCallback.m_eFailureType);
	}

	private void OnLicensesUpdated(LicensesUpdated_t pCallback)
	{
		LogMgr.Log("[" + 125 + " - LicensesUpdated_t]");
	}

	private void OnValidateAuthTicketResponse(ValidateAuthTicketResponse_t pCallback)
	{
		LogMgr.Log("[" + 143 + " - ValidateAuthTicketResponse] - " + pCallback.m_SteamID + " -- " + pCallback.m_eAuthSessionResponse + " -- " + pCallback.m_OwnerSteamID);
	}

	private void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallback)
	{
		LogMgr.Log("[" + 152 + " - MicroTxnAuthorizationResponse] - " + pCallback.m_unAppID + " -- " + pCallback.m_ulOrderID + " -- " + pCallback.m_bAuthorized);
		// m_bAuthorized is a byte, so it is compared with 1; only then is the order finalized on
		// the backend.
		if (pCallback.m_bAuthorized == 1)
		{
			StartCoroutine(finalizePurchase(pCallback.m_ulOrderID));
		}
	}

	private void OnEncryptedAppTicketResponse(EncryptedAppTicketResponse_t pCallback, bool bIOFailure)
	{
	}

	private void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t pCallback)
	{
		// Only a successful ticket triggers the login message; every result is logged below.
		if (pCallback.m_eResult == EResult.k_EResultOK)
		{
			string[] loginParams = new string[3]
			{
				"steam",
				string.Empty + SteamUser.GetSteamID(),
				ByteArrayToString(m_Ticket)
			};
			// SendMessage invokes doPlatformLoginWithParams on the components of masterServer,
			// passing the whole array as one argument: "steam", the Steam ID as text, and the
			// Base64 ticket.
			masterServer.SendMessage("doPlatformLoginWithParams", loginParams);
		}
		LogMgr.Log("[" + 163 + " - GetAuthSessionTicketResponse] - " + pCallback.m_hAuthTicket + " -- " + pCallback.m_eResult);
	}

	private void OnGameWebCallback(GameWebCallback_t pCallback)
	{
		LogMgr.Log("[" + 164 + " - GameWebCallback] - " + pCallback.m_szURL);
	}

	private void OnStoreAuthURLResponse(StoreAuthURLResponse_t pCallback, bool bIOFailure)
	{
		LogMgr.Log("[" + 165 + " - StoreAuthURLResponse] - " + pCallback.m_szURL);
	}

	/// <summary>
	/// Standard Base64, so a 1024-byte buffer yields 1368 characters.
	/// </summary>
	public static string ByteArrayToString(byte[] ba)
	{
		return System.Convert.ToBase64String(ba);
	}

	public IEnumerator validate(string ticket)
	{
		string url = string.Empty;
		// appID 0 and 1 choose different backend paths; any other value leaves url empty.
		if (FeatureManager.appID == 0)
		{
			url = "https://api2.game-backend.example/wt3/authenticate/login_steam.php?platformUserID=" + SteamUser.GetSteamID() + "&token=" + WWW.EscapeURL(ticket);
		}
		else if (FeatureManager.appID == 1)
		{
			url = "https://api2.game-backend.example/wt2/authenticate/login_steam.php?platformUserID=" + SteamUser.GetSteamID() + "&token=" + WWW.EscapeURL(ticket);
		}
		// Only the part before the query is logged, which leaves the Steam ID and ticket out of
		// the log.
		LogMgr.Log(url.Split('?')[0]);
		WWW www = new WWW(url);
		// Yielding the WWW resumes the coroutine once the request finishes.
		yield return www;
		LogMgr.Log(www.text);
	}

	/// <summary>
	/// Private, yet reachable through SendMessage("setMasterServer", obj), since SendMessage also
	/// calls non-public methods.
	/// </summary>
	private void setMasterServer(GameObject gobj)
	{
		masterServer = gobj;
	}

	/// <summary>
	/// parameters[0] follows "coins" as the product ID and parameters[1] is the language, so at
	/// least two entries are needed; {"100","en"} requests productID coins100.
	/// </summary>
	public IEnumerator initPurchase(string[] parameters)
	{
		string url = string.Empty;
		if (FeatureManager.appID == 0)
		{
			url = "https://api2.game-backend.example/wt3/payments/buy_steam.php?language=" + parameters[1] + "&userID=" + SteamUser.GetSteamID() + "&productID=coins" + parameters[0];
		}
		else if (FeatureManager.appID == 1)
		{
			url = "https://api2.game-backend.example/wt2/payments/buy_steam.php?language=" + parameters[1] + "&userID=" + SteamUser.GetSteamID() + "&productID=coins" + parameters[0];
		}
		WWW www = new WWW(url);
		yield return www;
		LogMgr.Log(www.text);
		LogMgr.Log(url);
	}

	/// <summary>
	/// Started from OnMicroTxnAuthorizationResponse for an authorized order; the response text and
	/// full URL are logged afterwards.
	/// </summary>
	public IEnumerator finalizePurchase(ulong orderID)
	{
		string url = string.Empty;
		if (FeatureManager.appID == 0)
		{
			url = "https://api2.game-backend.example/wt3/payments/buy_steam.php?method=finalize&orderID=" + orderID;
		}
		else if (FeatureManager.appID == 1)
		{
			url = "https://api2.game-backend.example/wt2/payments/buy_steam.php?method=finalize&orderID=" + orderID;
		}
		WWW www = new WWW(url);
		yield return www;
		LogMgr.Log(www.text);
		LogMgr.Log(url);
	}
}
