using System;
using UnityEngine;

[Serializable]
public class StoreManager : MonoBehaviour
{
	public bool useEPIN;
}
