/*
 * Moves every child up to this object's parent, or to the scene root when it has none, then
 * destroys this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class DetachChildrenAndDestroy : MonoBehaviour
{
	private void Start()
	{
		if (transform.parent == null)
		{
			transform.DetachChildren();
		}
		else
		{
			List<Transform> children = new List<Transform>();
			foreach (Transform child in transform)
			{
				children.Add(child);
			}
			foreach (Transform child in children)
			{
				child.parent = transform.parent;
			}
		}
		Object.Destroy(gameObject);
	}
}
