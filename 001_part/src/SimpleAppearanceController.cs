using System;
using UnityEngine;

// Applies the character's outfit to the body.
[Serializable]
public class SimpleAppearanceController : MonoBehaviour
{
	public virtual void updateAppearance()
	{
		// The body has one look: there is no outfit data to apply again.
	}
}
