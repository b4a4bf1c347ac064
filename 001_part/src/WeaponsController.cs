using System;
using System.Collections;
using UnityEngine;

// The active weapon set of a player: the on-foot weapons or those of a vehicle seat. Ammo counters count rounds used.
[Serializable]
public class WeaponsController : MonoBehaviour
{
	[NonSerialized]
	public WeaponScript currentGun;
	public bool hasSecondaryWeapons;
	public Texture primaryHUDTexture;
	public Texture secondaryHUDTexture;
	public Texture scopeTexture;
	public Transform primaryWeaponTip;
	public TrajectoryArc primaryTrajectoryArc;
	public VehicleWeaponType primaryVehicleWeaponType;
	public VehicleWeaponType secondaryVehicleWeaponType;
	public int primaryAmmoCount;
	public int primaryClips;
	public bool primaryUseReload = true;
	public float primaryZoom = 30f;
	public float primaryGunSpread;
	public float primaryWeaponFireRate;
	public bool triggerShot;
	public int secondaryAmmoCount;
	public int secondaryClips;
	public bool secondaryUseReload;
	public float secondaryZoom = 30f;
	public float secondaryGunSpread;
	public float secondaryWeaponFireRate;
	public bool triggerShotSecondary;
	[NonSerialized]
	public int primaryAmmoCounter;
	[NonSerialized]
	public int primaryTotalAmmoCounter;
	[NonSerialized]
	public int secondaryAmmoCounter;
	[NonSerialized]
	public int secondaryTotalAmmoCounter;
	// A reload request has been sent and the server has not answered yet.
	[NonSerialized]
	public bool waitForReload;
	[NonSerialized]
	public PlayerController owner;

	public virtual void initialize(PlayerController player)
	{
		owner = player;
	}

	public virtual bool firePrimaryWeapon(bool forced)
	{
		// TODO(issue 8): fire the primary weapon if it can fire now (ammo, rate, reload); true if a shot went out.
		return false;
	}

	public virtual bool fireSecondaryWeapon(bool forced)
	{
		// TODO(issue 8): the same for the secondary weapon.
		return false;
	}

	public virtual bool isReloadingPrimary()
	{
		// TODO(issue 8): true while the primary weapon reloads.
		return false;
	}

	public virtual bool isReloadingSecondary()
	{
		// TODO(issue 8): true while the secondary weapon reloads.
		return false;
	}

	public virtual void resetReloadPrimary()
	{
		// TODO(issue 8): cancel a primary reload in progress (weapon switch).
	}

	public virtual void resetReloadSecondary()
	{
		// TODO(issue 8): cancel a secondary reload in progress.
	}

	public virtual float getPrimaryWeaponStatus()
	{
		// TODO(issue 8): reload or readiness progress of the primary weapon, 0..1.
		return 1f;
	}

	public virtual float getSecondaryWeaponStatus()
	{
		// TODO(issue 8): reload or readiness progress of the secondary weapon, 0..1.
		return 1f;
	}

	public virtual void playPrimaryOutSound()
	{
		// TODO(issue 8): the empty click when reload is pressed with no reserve ammo.
	}

	public virtual void playSecondaryOutSound()
	{
		// TODO(issue 8): the same for the secondary weapon.
	}

	public virtual IEnumerator throwGunEvent()
	{
		// TODO(issue 8): throw animation event: release the thrown weapon (grenade) at this frame.
		yield break;
	}

	public virtual void showGunEvent()
	{
		// TODO(issue 8): throw animation event: show the gun again.
	}
}
