using System;

// The stats of a vehicle, given to its behaviour by IOperable.updateStats.
[Serializable]
public class OperableData
{
}
