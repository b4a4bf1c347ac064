using System;
using UnityEngine;

// The chat connection: the draft and channel kept across menus, and sending. Modes: 0 public, 1 team, 2 friend, 3 private, 4 clan.
[Serializable]
public class NetworkChatScript : MonoBehaviour
{
	public static NetworkChatScript theInstance;

	[NonSerialized]
	public string chatText = string.Empty;
	[NonSerialized]
	public int chatMode;
	// The menus' chat input has the keyboard.
	[NonSerialized]
	public bool chatFocus;

	public virtual void Awake()
	{
		theInstance = this;
	}

	public virtual string GetChatText()
	{
		return chatText;
	}

	public virtual int GetChatMode()
	{
		return chatMode;
	}

	public virtual void SetChatText(int mode, string text)
	{
		chatMode = mode;
		chatText = text;
	}

	public virtual void setChatFocus(bool focus)
	{
		chatFocus = focus;
	}

	// The draft is sent, so it is cleared.
	public virtual void SendChat(int mode, string text)
	{
		NetworkFunctions.network.RPC(GameNetworkCommand.CHAT_MESSAGE, RPCMode.Server, new object[] { ClientScript.serverID, mode, text });
		chatText = string.Empty;
	}
}
