using System;

// The runtime state of an equipped item: count left, cooldown end and boost expiry.
[Serializable]
public class ItemData
{
	public int count;
	public float coolDownTimer;
	public int expiration;
}
