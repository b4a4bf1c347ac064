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
		// TODO(issue 10): give or take the focus of the menus' chat input.
	}

	public virtual void SendChat(int mode, string text)
	{
		// TODO(issue 10): send the message on that channel.
	}
}
