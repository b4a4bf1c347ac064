using System;

// A game event message.
[Serializable]
public class GameMessage
{
}
