// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB.Init, FB.LogInWithReadPermissions,
// FB.IsLoggedIn, AccessToken.CurrentAccessToken, FB.Canvas.Pay and the result types. Sign-in and payments are not
// rebuilt: the login signs in as the user that the STANDIN_FACEBOOK_USER setting names (with a fresh token) and is
// cancelled when none is set; a canvas payment is written to the log and answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IPayResult : IResult { }

	class Result : ILoginResult, IPayResult
	{
		public string Error { get; set; }
		public bool Cancelled { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public string TokenString { get; internal set; }
	}

	public static class FB
	{
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void Init(InitDelegate onInitComplete) { onInitComplete?.Invoke(); }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			string user = Environment.GetEnvironmentVariable("STANDIN_FACEBOOK_USER");
			AccessToken.CurrentAccessToken = string.IsNullOrEmpty(user) ? null : new AccessToken { UserId = user, TokenString = Guid.NewGuid().ToString("N") };
			callback?.Invoke(new Result { Cancelled = !IsLoggedIn });
		}

		public static class Canvas
		{
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
				string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				Debug.Log("FB.Canvas.Pay: " + product + " " + action + " x" + quantity);
				callback?.Invoke(new Result { Error = "Not paid: Facebook is not reached from this stand-in" });
			}
		}
	}
}

namespace Facebook.MiniJSON
{
	/// Pay.cs names this namespace and uses nothing from it.
	public static class Json { }
}
