using System;
using UnityEngine;

// One seat of a vehicle: its camera, reticle, weapons and occupant.
[Serializable]
public class OperableSeat : MonoBehaviour
{
	public SeatType type;
	public OperableCameraType primCameraType;
	public bool useWeaponAlignedReticle;
	public Texture2D reticle;
	// Whether the occupant's body stays shown.
	public bool characterVisible;
	public WeaponsController weapon;
	[NonSerialized]
	public PlayerController playerController;
}
