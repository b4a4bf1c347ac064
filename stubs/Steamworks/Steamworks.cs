// Stand-in for Steamworks.NET (namespace Steamworks): SteamUser (the 3-argument GetAuthSessionTicket, GetSteamID),
// Callback<T>.Create and CallResult<T>.Create, the callback structs the game reads, EResult, HAuthTicket and CSteamID.
// Steam is not rebuilt: the client runs as the Steam id that the STANDIN_STEAM setting names, a session ticket request
// is answered with its callback, and queued callbacks are delivered from the host loop by a hidden object's Update
// (as SteamAPI.RunCallbacks would be). The host sends other callbacks with StandIn.Steam.Post.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Steamworks
{
	public enum EResult { k_EResultOK = 1 }
	public enum EAuthSessionResponse { k_EAuthSessionResponseOK = 0 }

	public struct HAuthTicket
	{
		public uint m_HAuthTicket;
		public HAuthTicket(uint value) { m_HAuthTicket = value; }
		public override string ToString() { return m_HAuthTicket.ToString(); }
	}

	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	public struct SteamServersConnected_t { }
	public struct SteamServerConnectFailure_t { public EResult m_eResult; }
	public struct SteamServersDisconnected_t { public EResult m_eResult; }
	public struct ClientGameServerDeny_t { public uint m_uAppID, m_unGameServerIP; public ushort m_usGameServerPort, m_bSecure; public uint m_uReason; }
	public struct IPCFailure_t { public byte m_eFailureType; }
	public struct LicensesUpdated_t { }
	public struct ValidateAuthTicketResponse_t { public CSteamID m_SteamID; public EAuthSessionResponse m_eAuthSessionResponse; public CSteamID m_OwnerSteamID; }
	public struct MicroTxnAuthorizationResponse_t { public uint m_unAppID; public ulong m_ulOrderID; public byte m_bAuthorized; }
	public struct GetAuthSessionTicketResponse_t { public HAuthTicket m_hAuthTicket; public EResult m_eResult; }
	public struct GameWebCallback_t { public string m_szURL; }
	public struct EncryptedAppTicketResponse_t { }
	public struct StoreAuthURLResponse_t { public string m_szURL; }

	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);
		static readonly List<DispatchDelegate> registered = new List<DispatchDelegate>();

		public static Callback<T> Create(DispatchDelegate func) { registered.Add(func); return new Callback<T>(); }

		/// Every registered handler gets it, except those of destroyed objects.
		internal static void Dispatch(T param)
		{
			registered.RemoveAll(f => f.Target is UnityEngine.Object o && !o);
			foreach (DispatchDelegate f in registered.ToArray()) f(param);
		}
	}

	/// Fires only for a call that Set names; the game sets none.
	public sealed class CallResult<T>
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);
		public static CallResult<T> Create(APIDispatchDelegate func) { return new CallResult<T>(); }
	}

	public static class SteamUser
	{
		static uint lastTicket;

		public static CSteamID GetSteamID()
		{
			ulong.TryParse(Environment.GetEnvironmentVariable("STANDIN_STEAM"), out ulong id);
			return new CSteamID(id);
		}

		/// Writes a ticket (the Steam id, the handle, 16 random bytes) and answers with GetAuthSessionTicketResponse_t.
		public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
		{
			HAuthTicket handle = new HAuthTicket(++lastTicket);
			byte[] random = new byte[16];
			new System.Random().NextBytes(random);
			byte[] ticket = BitConverter.GetBytes(GetSteamID().m_SteamID).Concat(BitConverter.GetBytes(handle.m_HAuthTicket)).Concat(random).ToArray();
			pcbTicket = (uint)Math.Min(ticket.Length, cbMaxTicket);
			Array.Copy(ticket, pTicket, pcbTicket);
			StandIn.Steam.Post(new GetAuthSessionTicketResponse_t { m_hAuthTicket = handle, m_eResult = EResult.k_EResultOK });
			return handle;
		}
	}

	/// The host loop's side of SteamAPI.RunCallbacks: a hidden object whose Update delivers the queued callbacks.
	sealed class CallbackDispatcher : MonoBehaviour
	{
		static CallbackDispatcher instance;
		static readonly Queue<Action> queue = new Queue<Action>();

		internal static void Queue(Action deliver)
		{
			if (!instance)
			{
				queue.Clear();
				GameObject go = new GameObject("SteamAPI") { hideFlags = HideFlags.HideAndDontSave };
				DontDestroyOnLoad(go);
				instance = go.AddComponent<CallbackDispatcher>();
			}
			queue.Enqueue(deliver);
		}

		void Update() { while (queue.Count > 0) queue.Dequeue()(); }
	}
}

namespace StandIn
{
	/// The host's side of the Steam client: sends a callback as the Steam client would (server events, overlay purchases).
	public static class Steam
	{
		public static void Post<T>(T callback) { Steamworks.CallbackDispatcher.Queue(() => Steamworks.Callback<T>.Dispatch(callback)); }
	}
}
