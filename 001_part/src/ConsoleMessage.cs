using System;

// One kill-console line: msg is the dim (shadow) rich text, msg2 the bright one.
[Serializable]
public class ConsoleMessage
{
	public string msg;
	public string msg2;
}
