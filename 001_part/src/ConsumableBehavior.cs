using System;
using UnityEngine;

// The effect of a consumable item (heal, ammo and the like) on its user or target. Health is the server's; on the
// client an ammo consumable refills the target's clip.
[Serializable]
public class ConsumableBehavior : MonoBehaviour
{
	// Destroy the object after use.
	public bool autoDestruct = true;
	public bool refillAmmo;

	// A teammate under the reticle is the target; -1 means the user itself.
	public virtual int getTargetPlayer(int userID, int reticlePlayerID)
	{
		if (reticlePlayerID == -1 || ClientScript.teamCount == 0) return -1;
		return ClientScript.players[reticlePlayerID].teamID == ClientScript.players[userID].teamID ? reticlePlayerID : -1;
	}

	// "" allows it, " " refuses silently (a dead target), anything else is a message to show.
	public virtual string allowConsume(Player user, Player target)
	{
		return target.isDead ? " " : string.Empty;
	}

	public virtual void OnNetworkAwake(bool deployed)
	{
	}

	public virtual void OnConsume(int spawnableID, Player user, Player target)
	{
		if (refillAmmo) (target ?? user).networkPlayerController.thePlayerController.reloadImmediate();
	}
}
