using System;
using UnityEngine;

// The network side of a player object: ids, team, spawn, last shot, and links to its controller and body.
[Serializable]
public class NetworkPlayerScript : MonoBehaviour
{
	// -1 until assigned.
	public int playerID = -1;
	public int teamID = -1;
	public int infantryClass = -1;
	public int spawnIndex;
	// GameControllerScript.nullPosition means unknown.
	[NonSerialized]
	public Vector3 spawnLocation = GameControllerScript.nullPosition;
	public NetworkCharacter networkCharacter;
	public PlayerController thePlayerController;
	public Transform theCharacterTransform;
	[NonSerialized]
	public WeaponsController theWeaponsController;
	[NonSerialized]
	public float lastFire = -100f;
	[NonSerialized]
	public Vector3 lastFirePosition;
	[NonSerialized]
	public float lastFireRotationY;
	// Shots fired on this client since the last weapon or vehicle change.
	[NonSerialized]
	public int localBulletCount;

	public virtual bool isMine()
	{
		return playerID != -1 && playerID == ClientScript.playerID;
	}

	public virtual void resetLocalBulletCount()
	{
		localBulletCount = 0;
	}
}
