using System;
using UnityEngine;

// Applies the character's outfit to the body.
[Serializable]
public class SimpleAppearanceController : MonoBehaviour
{
	public virtual void updateAppearance()
	{
		// TODO(issue 8): re-apply the outfit (after vehicle exit).
	}
}
