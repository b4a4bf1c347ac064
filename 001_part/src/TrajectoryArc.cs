using System;
using UnityEngine;

// The projectile arc preview of a weapon; sphere marks the predicted impact point.
[Serializable]
public class TrajectoryArc : MonoBehaviour
{
	public GameObject sphere;
}
