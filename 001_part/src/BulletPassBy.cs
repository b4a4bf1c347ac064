using System;
using UnityEngine;

// The trigger around the local player that hears bullets pass by; its collider is the one thrown objects ignore.
[Serializable]
public class BulletPassBy : MonoBehaviour
{
	public static Collider theInstance;

	public virtual void Awake()
	{
		theInstance = GetComponent<Collider>();
	}
}
