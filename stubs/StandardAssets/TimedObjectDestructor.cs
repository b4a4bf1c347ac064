// Stand-in for the Unity Standard Assets script TimedObjectDestructor (global namespace): destroys its object timeOut
// seconds after it starts. The time is read in Start, so a timeOut set right after AddComponent counts.
using UnityEngine;

public class TimedObjectDestructor : MonoBehaviour
{
	public float timeOut = 1f;

	void Start()
	{
		Destroy(gameObject, timeOut);
	}
}
