using System;
using UnityEngine;

// One weapon: zoom and scope, renderers and the ammo state kept per weapon slot.
[Serializable]
public class WeaponScript : MonoBehaviour
{
	public WeaponType type;
	public bool allowZoom;
	public float zoom = 40f;
	public bool variableScope;
	public float minZoom = 10f;
	public int zoomSteps = 1;
	public float moveSpeed = 1f;
	public float primaryRange = 2f;
	public Renderer[] renderers;
	public Light[] lights;
	public Animation gunAnimation;
	public GameObject ironSight;
	public Transform ironSightTip;
	public Camera scopeCamera;
	public Transform scopeAimLocator;
	public Transform scopeEdgeLocator;
	public Renderer scopeMaterial;
	public Renderer reticleMaterial;
	public bool centerIronSightHit;
	public GameObject muzzleFlash;
	// The holder's spread and recoil with this weapon (PlayerController's fields of the same names).
	public float gunSpread = 14f, fireSpread = 1f, spreadSensitivity = 1f, recoilSensitivity = 1f;
	[NonSerialized]
	public int primaryAmmoCounter;
	[NonSerialized]
	public int primaryTotalAmmoCounter;
	[NonSerialized]
	public int secondaryAmmoCounter;
	[NonSerialized]
	public int secondaryTotalAmmoCounter;

	public virtual void hideMuzzleFlash()
	{
		if (muzzleFlash) muzzleFlash.SetActive(false);
	}

	public virtual void disableGunCollider()
	{
		Collider gunCollider = GetComponent<Collider>();
		if (gunCollider) gunCollider.enabled = false;
	}
}
