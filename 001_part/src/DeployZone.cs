using System;
using System.Collections;
using UnityEngine;

// Tests whether a deployable's footprint fits at a spot before it is placed: a trigger of the footprint's shape,
// set there for a physics step; anything it touches blocks the spot.
[Serializable]
public class DeployZone : MonoBehaviour
{
	private bool blocked;

	public virtual IEnumerator checkCollision(PlayerController player, int slot, Vector3 point, Quaternion rotation, BoxCollider footprint)
	{
		BoxCollider zone = GetComponent<BoxCollider>();
		zone.center = footprint.center;
		zone.size = footprint.size;
		transform.position = point;
		transform.rotation = rotation;
		yield return new WaitForFixedUpdate();
		if (blocked) ClientScript.theInstance.specialMessage(Language.getText("HUD", "Can't deploy that there!"));
		else player.useItem(slot, true);
		Destroy(gameObject);
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		blocked = true;
	}
}
