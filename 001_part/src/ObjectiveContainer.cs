using System;

/// <summary>
/// The UI row of one objective in an achievement entry.
/// </summary>
[Serializable]
public class ObjectiveContainer
{
}
