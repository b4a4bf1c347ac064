using System;

// A death marker on the map.
[Serializable]
public class DeathIndicator
{
}
