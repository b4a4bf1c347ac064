using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Damage over time in an area (a smoke cloud): while it lasts, each interval the players inside take damage credited
// to its owner, decided on the owner's client as splash damage is.
[Serializable]
public class DOTscript : MonoBehaviour
{
	public int damage = 5;
	public float interval = 1f;
	public float duration = 10f;
	// The gadget type the damage is credited to.
	public int type = 9;
	private int ownerID = -1;
	private List<PlayerController> inside = new List<PlayerController>();

	public virtual void begin(int ownerID)
	{
		this.ownerID = ownerID;
		inside.Clear();
		StopAllCoroutines();
		StartCoroutine(damageOverTime());
	}

	public virtual IEnumerator damageOverTime()
	{
		float endTime = Time.time + duration;
		while (Time.time < endTime)
		{
			yield return new WaitForSeconds(interval);
			if (ownerID == ClientScript.playerID)
				foreach (PlayerController player in inside.ToArray())
					if (player) player.applyPlayerDamage(damage, string.Empty, ownerID, type);
		}
	}

	public virtual void OnTriggerEnter(Collider other)
	{
		PlayerController player = RCUtils.findPlayerControllerParent(other.transform);
		if (player && !inside.Contains(player)) inside.Add(player);
	}

	public virtual void OnTriggerExit(Collider other)
	{
		inside.Remove(RCUtils.findPlayerControllerParent(other.transform));
	}
}
