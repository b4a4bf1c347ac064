using System;
using UnityEngine;

// The effect of a consumable item (heal, ammo and the like) on its user or target.
[Serializable]
public class ConsumableBehavior : MonoBehaviour
{
	// Destroy the object after use.
	public bool autoDestruct = true;

	// -1 means the user itself.
	public virtual int getTargetPlayer(int userID, int reticlePlayerID)
	{
		// TODO(issue 8): pick the target player of this consumable (the player under the reticle or the user).
		return -1;
	}

	// "" allows it, " " refuses silently, anything else is a message to show.
	public virtual string allowConsume(Player user, Player target)
	{
		// TODO(issue 8): the consumable's rule for this user and target.
		return string.Empty;
	}

	public virtual void OnNetworkAwake(bool deployed)
	{
	}

	public virtual void OnConsume(int spawnableID, Player user, Player target)
	{
		// TODO(issue 8): apply the effect to target (user when null).
	}
}
