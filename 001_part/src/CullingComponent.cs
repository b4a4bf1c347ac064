using System;
using UnityEngine;

// Hides a body that is out of view; the locally viewed player ignores culling.
[Serializable]
public class CullingComponent : MonoBehaviour
{
	[NonSerialized]
	public bool ignoreCulling;
	[NonSerialized]
	public bool visible = true;

	public virtual bool IsVisible()
	{
		return ignoreCulling || visible;
	}
}
