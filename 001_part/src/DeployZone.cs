using System;
using System.Collections;
using UnityEngine;

// Tests whether a deployable's footprint fits at a spot before it is placed.
[Serializable]
public class DeployZone : MonoBehaviour
{
	public virtual IEnumerator checkCollision(PlayerController player, int slot, Vector3 point, Quaternion rotation, BoxCollider footprint)
	{
		// TODO(issue 8): test the footprint at point/rotation; when clear call player.useItem(slot, true); then destroy this zone.
		yield break;
	}
}
