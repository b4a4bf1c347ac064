using System;

// A bit-level network stream that both writes and reads a vehicle's state (IOperable.OnSerializeOperable).
[Serializable]
public class BitSerializer
{
}
