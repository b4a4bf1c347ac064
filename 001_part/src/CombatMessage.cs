using System;

// A floating combat (damage) message.
[Serializable]
public class CombatMessage
{
}
