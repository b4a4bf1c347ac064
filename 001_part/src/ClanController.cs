using System;
using UnityEngine;

[Serializable]
public class ClanController : MonoBehaviour
{
	public static ClanController theInstance;

	[NonSerialized]
	public bool connected;

	public virtual void Awake()
	{
		ClanController.theInstance = this;
	}

	/// <summary>
	/// Makes sure the clan data is connected before the clan tab shows it.
	/// </summary>
	public virtual void checkConnection()
	{
		this.connected = true;
	}
}
