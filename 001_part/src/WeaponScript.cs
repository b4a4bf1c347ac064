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
		// TODO(issue 8): hide the muzzle flash.
	}

	public virtual void disableGunCollider()
	{
		// TODO(issue 8): turn off the weapon's collider.
	}
}
