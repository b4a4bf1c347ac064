using System;

// A damage-direction arrow.
[Serializable]
public class HitDirection
{
}
