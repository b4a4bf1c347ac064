/*
 * Checks that the player fields match key by hashing a secret with the fields with RCUtils.md5Sum.
 * The values are concatenated in a fixed order, which must match the order used to make key.
 */
using UnityEngine;
using System;

[Serializable]
public class SignedData
{
	public int version;
	public string displayName;
	public int xp;
	public string clan;
	public string key;
	
	public virtual bool verify(int userID, int role, string secretKey)
	{
		var md5key = RCUtils.md5Sum(secretKey + version + userID + displayName + xp + clan + role);
		var verified = key == md5key;
		if (!verified) LogMgr.LogWarning("Verification failed: " + key);		
		return verified;
	}
}
