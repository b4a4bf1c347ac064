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
	public float primaryReloadTime = 2f;
	public float secondaryReloadTime = 2f;
	// The click when reload is pressed with no rounds left.
	public AudioClip primaryOutSound;
	public AudioClip secondaryOutSound;
	private float primaryReloadEnd;
	private float secondaryReloadEnd;
	private float lastPrimaryFire = -100f;
	private float lastSecondaryFire = -100f;

	public virtual void initialize(PlayerController player)
	{
		owner = player;
	}

	// A shot goes out when the gun is ready (forced skips the checks): one round of the clip is used, the holder
	// recoils and leaves spawn protection, and its fire callback plays.
	public virtual bool firePrimaryWeapon(bool forced)
	{
		if (!forced && (isReloadingPrimary() || primaryAmmoCount > 0 && primaryAmmoCounter >= primaryAmmoCount || Time.time < lastPrimaryFire + primaryWeaponFireRate)) return false;
		lastPrimaryFire = Time.time;
		primaryAmmoCounter++;
		primaryTotalAmmoCounter++;
		fired();
		owner.OnFirePrimary(primaryWeaponTip);
		return true;
	}

	public virtual bool fireSecondaryWeapon(bool forced)
	{
		if (!forced && (isReloadingSecondary() || secondaryAmmoCount > 0 && secondaryAmmoCounter >= secondaryAmmoCount || Time.time < lastSecondaryFire + secondaryWeaponFireRate)) return false;
		lastSecondaryFire = Time.time;
		secondaryAmmoCounter++;
		secondaryTotalAmmoCounter++;
		fired();
		owner.OnFireSecondary(primaryWeaponTip);
		return true;
	}

	private void fired()
	{
		if (currentGun && currentGun.muzzleFlash) currentGun.muzzleFlash.SetActive(true);
		owner.lastFireTime = Time.time;
		if (owner.operable) { owner.operable.lastFireTime = Time.time; owner.operable.lastFirePosition = owner.operable.transform.position; }
		owner.networkPlayerScript.localBulletCount++;
		owner.addGunRecoil();
		if (owner.isInvincible() && owner.allowExitSpawnProtection()) owner.exitSpawnProtection(0);
	}

	// The server's answer to ATTEMPT_RELOAD: the used clips refill once their reload time has passed.
	public virtual void reload()
	{
		waitForReload = false;
		if (primaryUseReload && primaryAmmoCounter > 0) primaryReloadEnd = Time.time + primaryReloadTime;
		if (secondaryUseReload && secondaryAmmoCounter > 0) secondaryReloadEnd = Time.time + secondaryReloadTime;
		if (owner.theCharacter) owner.theCharacter.GetComponent<Animation>().CrossFade("reload");
	}

	public virtual void Update()
	{
		// A clip refills from the rounds left in all clips (no clips means no limit).
		if (primaryReloadEnd > 0 && Time.time >= primaryReloadEnd)
		{
			primaryReloadEnd = 0;
			primaryAmmoCounter = primaryClips > 0 ? primaryAmmoCount - Mathf.Min(primaryAmmoCount, primaryAmmoCount * primaryClips - primaryTotalAmmoCounter) : 0;
		}
		if (secondaryReloadEnd > 0 && Time.time >= secondaryReloadEnd)
		{
			secondaryReloadEnd = 0;
			secondaryAmmoCounter = secondaryClips > 0 ? secondaryAmmoCount - Mathf.Min(secondaryAmmoCount, secondaryAmmoCount * secondaryClips - secondaryTotalAmmoCounter) : 0;
		}
	}

	public virtual bool isReloadingPrimary()
	{
		return primaryReloadEnd > 0;
	}

	public virtual bool isReloadingSecondary()
	{
		return secondaryReloadEnd > 0;
	}

	public virtual void resetReloadPrimary()
	{
		primaryReloadEnd = 0;
	}

	public virtual void resetReloadSecondary()
	{
		secondaryReloadEnd = 0;
	}

	// The reload progress, 0..1; 1 when not reloading.
	public virtual float getPrimaryWeaponStatus()
	{
		return isReloadingPrimary() ? 1f - (primaryReloadEnd - Time.time) / primaryReloadTime : 1f;
	}

	public virtual float getSecondaryWeaponStatus()
	{
		return isReloadingSecondary() ? 1f - (secondaryReloadEnd - Time.time) / secondaryReloadTime : 1f;
	}

	public virtual void playPrimaryOutSound()
	{
		owner.theCharacter.soundEffectController.audioSource.PlayOneShot(primaryOutSound);
	}

	public virtual void playSecondaryOutSound()
	{
		owner.theCharacter.soundEffectController.audioSource.PlayOneShot(secondaryOutSound);
	}

	// Throw animation events of the first-person arms: the gun leaves the hand for the throw, then comes back.
	public virtual IEnumerator throwGunEvent()
	{
		owner.setCurrentWeaponVisible(false);
		yield break;
	}

	public virtual void showGunEvent()
	{
		owner.setCurrentWeaponVisible(true);
	}
}
