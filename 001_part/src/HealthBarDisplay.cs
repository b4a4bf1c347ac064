using System;
using UnityEngine;

// A world-space health bar over an actor (vehicle or object).
[Serializable]
public class HealthBarDisplay
{
	public Transform transform;
	public IActor actor;
	public Bounds bounds;
	public bool occupied;

	public HealthBarDisplay(Transform tr, IActor actor, Bounds bounds, bool occupied)
	{
		this.transform = tr;
		this.actor = actor;
		this.bounds = bounds;
		this.occupied = occupied;
	}
}
