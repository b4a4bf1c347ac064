using System;

// The stats of a vehicle, given to its behaviour by IOperable.updateStats.
[Serializable]
public class OperableData
{
	// Metres a second.
	public float maxSpeed = 10f;
	// Degrees a second.
	public float turnSpeed = 60f;
}
