// The channel of a chat line (the chat modes 0-1), passed from HUDController.AddChat to the view.
public enum ChatMessageType
{
	Public,
	Team
}
