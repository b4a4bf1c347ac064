/*
 * Checks sign-in and payment flows against scripted platform responses: card purchases through
 * StoreManager and CreditCardPayment, Facebook Gameroom login and canvas payments, and Steam
 * login, purchase finalizing and backend requests. The STANDIN_STEAM, STANDIN_FACEBOOK_USER and
 * STANDIN_HOSTS environment variables steer how the platforms answer. They are process-wide, so
 * Dispose clears them after each test. Each test starts with World.Reset, advances simulated time
 * with RunFrames, RunSeconds or RunUntil, and then asserts on World.Log, World.Screen and
 * component fields. Backend calls reach a local TestServer, whose Paths record what was requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using StandIn;
using Steamworks;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and disposes it afterwards, so Dispose runs between
/// every pair of tests.
/// </summary>
public class PlatformSignInAndPaymentsTests : IDisposable
{
	/// Leaves the settings as a fresh run has them.
	public void Dispose()
	{
		// Setting a variable to null removes it, so no Steam user, Facebook user or host mapping
		// carries into the next test.
		foreach (string setting in new[] { "STANDIN_STEAM", "STANDIN_FACEBOOK_USER", "STANDIN_HOSTS" }) Environment.SetEnvironmentVariable(setting, null);
	}

	/// The backend on this machine: answers "ok <path>"; the host name the code fixes is mapped to it.
	static TestServer Backend()
	{
		// The handler ignores its first argument and answers 200 with the path cut at the query
		// string, so a request for buy_steam.php?method=finalize&orderID=42 is logged as "ok
		// /wt3/payments/buy_steam.php".
		TestServer backend = new TestServer((n, path) => (200, "ok " + path.Split('?')[0]));
		// Requests to that fixed host name are sent to this server's loopback port instead.
		Environment.SetEnvironmentVariable("STANDIN_HOSTS", "api2.game-backend.example=127.0.0.1:" + backend.Port);
		return backend;
	}

	/// <summary>
	/// Set through STANDIN_STEAM and expected back verbatim as platformUserID and in the userID and
	/// platformUserID query parameters.
	/// </summary>
	const string SteamID = "76561197960287930";

	static Hashtable Card(string expiration, string cvv, string number, string email)
	{
		return new Hashtable { ["creditCardExpiration"] = expiration, ["creditCardSecurity"] = cvv, ["creditCardNumber"] = number,
			["creditCardEmail"] = email, ["price"] = 4.99f, ["fingerprint"] = "fp1", ["coins"] = 100 };
	}

	[Fact]
	public void CardPurchaseChecksEachFieldInOrderThenChargesThePriceInUsd()
	{
		PWCharge.SucceedNext();   // a paid charge that no charge follows ends with the world
		// The reset comes after SucceedNext, so the first valid card below is declined with status
		// 3, and only the later SucceedNext lets a charge pay.
		World.Reset();
		StoreManager store = World.Create<StoreManager>("Store", s => s.gameObject.AddComponent<CreditCardPayment>());
		// buy zeroes creditCardStatus first, so a status left by the previous purchase cannot
		// satisfy the next assert. It then sends BuyWithCreditCard by name to the GameObject's
		// components and reads the status two frames later.
		Func<Hashtable, int> buy = data => { store.creditCardStatus = 0; store.SendMessage("BuyWithCreditCard", data); World.RunFrames(2); return store.creditCardStatus; };
		// An expiry one year ahead, written MM/yy in the invariant culture, is in the future
		// whatever the machine's locale.
		string next = DateTime.Now.AddYears(1).ToString("MM/yy", System.Globalization.CultureInfo.InvariantCulture);
		// Each bad field comes with later bad ones: only the first check in order reports.
		Assert.Equal(4, buy(Card("1/2/30", "1", "1", "x")));
		// Status 5: the expiry passes, but a five-digit security code is rejected.
		Assert.Equal(5, buy(Card(next, "12345", "1", "x")));
		// Status 4 again: the expiry is well formed but already past, so it is checked as a date
		// as well as for shape.
		Assert.Equal(4, buy(Card("01/20", "123", "1", "x")));
		// Status 6: a four-digit code is accepted, and the number, one final digit away from the
		// card accepted below, is rejected.
		Assert.Equal(6, buy(Card(next, "1234", "4111111111111112", "x")));
		// Status 7: spaces inside the number are accepted, and "a@b" is the first field to fail.
		Assert.Equal(7, buy(Card(next, "123", "4111 1111 1111 1111", "a@b")));
		Assert.Null(store.GetComponent<PWCharge>());

		// Status 3 is a decline; it is the first call that creates the PWCharge inspected next.
		Assert.Equal(3, buy(Card(next, "123", "4111111111111111", "a@b.com")));
		PWCharge charge = store.GetComponent<PWCharge>();
		// The float price 4.99 goes out as the string "4.99" in USD, and coins = 100 gives both
		// the "100 Coins" description and the "coins100" product id.
		Assert.Equal(("USD", "4.99", "fp1", "100 Coins", "coins100"), (charge.currency, charge.amount, charge.fingerprint, charge.description, charge.productId));
		// The month is Substring(0, 2) of the MM/yy text and the year is Substring(3), the part
		// after the slash.
		Assert.Equal((next.Substring(0, 2), next.Substring(3), "123"), (charge.token.expMonth, charge.token.expYear, charge.token.cvv));
		Assert.Contains(World.Screen, l => l.EndsWith("Payment declined: " + charge.GetErrorMessage()));

		PWCharge.SucceedNext();
		Assert.Equal(2, buy(Card(next, "123", "4111111111111111", "a@b.com")));
		Assert.Contains(World.Screen, l => l.EndsWith(") Purchase complete"));
	}

	[Fact]
	public void GameroomLoginRetriesUntilSignedInThenLogsTheClientInAndPaysOnTheCanvas()
	{
		World.Reset();
		LobbyController.loginMode = LoginMode.FB_Gameroom;
		MSConnectionClientSide client = World.Create<MSConnectionClientSide>("MasterServer", c => c.gameObject.AddComponent<FBGameroom>());
		// With no STANDIN_FACEBOOK_USER set, the first attempt ends as a cancelled login.
		client.GetComponent<FBGameroom>().loginFacebookAPI();
		World.RunSeconds(2f);
		Assert.Contains("Log: User cancelled login", World.Log);
		Environment.SetEnvironmentVariable("STANDIN_FACEBOOK_USER", "1001");
		World.RunSeconds(3.9f);   // the retry signs in at 4.5 s; the client hears of it 1.5 s later
		// At 5.9 s the sign-in at 4.5 s has happened, but the client's notice at 6.0 s has not, so
		// loginPlatform is still empty.
		Assert.Equal("", client.loginPlatform);
		// 0.2 s more reaches 6.1 s, so the client now holds the platform, the user id and the
		// current token string.
		World.RunSeconds(0.2f);
		Assert.Equal(("facebook", "1001", AccessToken.CurrentAccessToken.TokenString), (client.loginPlatform, client.platformUserID, client.platformToken));

		// The amount 100 selects the page ending in 100coins.html, bought as one purchaseitem.
		client.SendMessage("purchaseFacebook", 100);
		Assert.Equal("Log: FB.Canvas.Pay: https://api.game-studio.example/og/100coins.html purchaseitem x1", World.Log.Last());
	}

	[Fact]
	public void PayMenuPaysForTheTypedProductAndShowsTheResult()
	{
		World.Reset();
		World.Create<Facebook.Unity.Example.Pay>("Pay");
		World.RunFrames(1);
		Assert.Contains(World.Screen, l => l.StartsWith("Label") && l.EndsWith(") Product: "));
		Assert.Contains(World.Screen, l => l.StartsWith("Button") && l.EndsWith(") Call Pay"));

		// The typed text becomes the product passed to FB.Canvas.Pay, and the error response is
		// drawn on the next frame.
		World.Type("coins100");
		World.Click("Call Pay");
		World.RunFrames(1);
		Assert.Contains("Log: FB.Canvas.Pay: coins100 purchaseitem x1", World.Log);
		Assert.Contains(World.Screen, l => l.EndsWith(") Error Response: Not paid: Facebook is not reached from this stand-in"));
	}

	/// <summary>
	/// Order matters: the login mode is set first, then a LogMgr whose one enabled General log lets
	/// messages reach World.Log, then stats wired into RC_SteamClient, and the MasterServer client
	/// last.
	/// </summary>
	static (MSConnectionClientSide, RC_SteamClient, SteamStatsAndAchievements) SteamScene()
	{
		World.Reset();
		LobbyController.loginMode = LoginMode.Steam;
		World.Create<LogMgr>("LogMgr", m => m.activeLogs = new[] { new ActiveLog("General") { enabled = true } });
		SteamStatsAndAchievements stats = World.Create<SteamStatsAndAchievements>("Stats");
		RC_SteamClient steam = World.Create<RC_SteamClient>("SteamClient", s => s.rcStats = stats);
		return (World.Create<MSConnectionClientSide>("MasterServer"), steam, stats);
	}

	[Fact]
	public void SteamLoginSendsTheTicketToTheClientAndFinalizesAuthorisedPurchases()
	{
		Environment.SetEnvironmentVariable("STANDIN_STEAM", SteamID);
		// App id 0 gives the /wt3/ paths expected here; the backend test below sets 1 and gets
		// /wt2/ paths.
		FeatureManager.appID = 0;
		using TestServer backend = Backend();
		var (client, steam, stats) = SteamScene();
		World.RunFrames(2);
		Assert.True(stats.ready);
		Assert.Equal(EClientGameState.k_EClientGameActive, stats.gameState);
		Assert.Equal(("steam", SteamID), (client.loginPlatform, client.platformUserID));
		// The token is the ticket in Base64; decoding it proves it is well formed and non-empty.
		Assert.NotEmpty(Convert.FromBase64String(client.platformToken));
		Assert.Contains(World.Log, l => l.StartsWith("Log: [163 - GetAuthSessionTicketResponse] - ") && l.EndsWith(" -- k_EResultOK"));

		// Callbacks are logged with their ids; only an authorised order is finalized.
		Steam.Post(new SteamServersConnected_t());
		// Order 43 is refused (m_bAuthorized = 0), so it is only logged; order 42 is authorised
		// and gets the single finalize request.
		Steam.Post(new MicroTxnAuthorizationResponse_t { m_unAppID = 480, m_ulOrderID = 43, m_bAuthorized = 0 });
		Steam.Post(new MicroTxnAuthorizationResponse_t { m_unAppID = 480, m_ulOrderID = 42, m_bAuthorized = 1 });
		// RunUntil advances time until the answer is logged, and gives up with false after 60 s of
		// simulated time.
		Assert.True(World.RunUntil(() => World.Log.Contains("Log: ok /wt3/payments/buy_steam.php"), 60f));
		Assert.Contains("Log: [101 - SteamServersConnected]", World.Log);
		Assert.Contains("Log: [152 - MicroTxnAuthorizationResponse] - 480 -- 43 -- 0", World.Log);
		Assert.Equal(new[] { "/wt3/payments/buy_steam.php?method=finalize&orderID=42" }, backend.Paths);
	}

	[Fact]
	public void SteamLoginWaitsSevenSecondsForSteamThenLogsTheFailureAndQuits()
	{
		Environment.SetEnvironmentVariable("STANDIN_STEAM", null);
		var (client, steam, stats) = SteamScene();
		// Steam appears only at 5 s, and login has succeeded by 6 s, so the client keeps retrying
		// inside its wait.
		World.RunSeconds(5f);
		Environment.SetEnvironmentVariable("STANDIN_STEAM", SteamID);
		World.RunSeconds(1f);
		Assert.True(stats.ready);
		Assert.Equal("steam", client.loginPlatform);

		Environment.SetEnvironmentVariable("STANDIN_STEAM", null);
		(client, steam, stats) = SteamScene();
		// STANDIN_STEAM is still null: there is no quit at 6.9 s, but by 7.9 s the game has quit
		// and logged the error.
		World.RunSeconds(6.9f);
		Assert.False(World.QuitCalled);
		World.RunSeconds(1f);
		Assert.True(World.QuitCalled);
		Assert.Contains("Error: Steam Login Failed!", World.Log);
		Assert.False(stats.ready || steam.enabled);
	}

	[Fact]
	public void BackendRequestsUseTheAppsPathAndKeepTheTicketOutOfTheLog()
	{
		Environment.SetEnvironmentVariable("STANDIN_STEAM", SteamID);
		using TestServer backend = Backend();
		var (client, steam, stats) = SteamScene();
		FeatureManager.appID = 1;
		// Both coroutines run at once, so their requests may arrive in either order; the paths are
		// sorted before comparing.
		steam.StartCoroutine(steam.validate("t+k"));
		steam.StartCoroutine(steam.initPurchase(new[] { "100", "en" }));
		Assert.True(World.RunUntil(() => World.Log.Count(l => l.StartsWith("Log: ok /wt2/")) == 2, 60f));
		// The ticket "t+k" is URL-encoded as t%2Bk, and 100 coins maps to productID coins100.
		Assert.Equal(new[] { "/wt2/authenticate/login_steam.php?platformUserID=" + SteamID + "&token=t%2Bk", "/wt2/payments/buy_steam.php?language=en&userID=" + SteamID + "&productID=coins100" },
			backend.Paths.OrderBy(r => r));
		// The login URL is logged without its query, so the encoded ticket appears nowhere, while
		// the purchase URL is logged whole.
		Assert.Contains("Log: https://api2.game-backend.example/wt2/authenticate/login_steam.php", World.Log);
		Assert.DoesNotContain(World.Log, l => l.Contains("t%2Bk"));
		Assert.Contains("Log: https://api2.game-backend.example/wt2/payments/buy_steam.php?language=en&userID=" + SteamID + "&productID=coins100", World.Log);

		// A ticket that Steam does not confirm sends no login.
		client.loginPlatform = null;
		Steam.Post(new GetAuthSessionTicketResponse_t { m_eResult = (EResult)2 });
		World.RunFrames(1);
		Assert.Null(client.loginPlatform);
	}
}
