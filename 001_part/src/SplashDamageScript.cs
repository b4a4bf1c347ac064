/*
 * Area damage trigger that is switched on at an impact point. It damages each object it overlaps
 * once per activation. The client that owns a player hit applies that player's damage, choosing
 * between attacker and receiver by receiverControlsDamage. Operables, spawnables and objects named
 * "Target" are damaged only on the attacker's client. Hits on those other objects need a clear
 * line to the splash point. After each activation the object is either destroyed after 0.5 s or,
 * with dontDestroySelf, deactivated and reset for reuse.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[Serializable]
public class SplashDamageScript : MonoBehaviour
{
	/// <summary>
	/// When false, the attacker's client applies player damage; when true, the client that owns the
	/// hit player does.
	/// </summary>
	public bool receiverControlsDamage;
	public float splashDamage = 10;
	public bool dontDestroySelf;
	/// <summary>
	/// Targets already damaged in the current activation; init replaces the list, so reuse starts
	/// empty.
	/// </summary>
	public UnityScript.Lang.Array targets;
	private int playerID = -1;
	/// <summary>
	/// StickyGrenades passes 9 here.
	/// </summary>
	private int type = 0;													// This corresponds to the originating Gadget, so special calculations can be made.
	private bool dontMoveUp;
	private Transform theTransform;

	public virtual void Awake()
	{
		theTransform = transform;
		init();
	}

	/// <summary>
	/// Called from Awake too, so the object starts inactive until splash turns it on.
	/// </summary>
	public virtual void init()
	{
		gameObject.SetActive(false);
		targets = new UnityScript.Lang.Array();
	}

	/// <summary>
	/// Places the trigger 0.2 units off the hit surface along its normal. It then passes dontMoveUp
	/// as true so the point is not raised a second time.
	/// </summary>
	public virtual void splash(int id, Transform hitTarget, RaycastHit hit, int theType)
	{
		type = theType;
		playerID = id;
		gameObject.SetActive(true);
		theTransform.position = hit.point + hit.normal * 0.2f;
		splash(id, hitTarget, theType, true);
	}
	/// <summary>
	/// With dontDestroySelf the object is reused: it deactivates after 0.5 s with its targets cleared,
	/// so each activation hits a target once.
	/// </summary>
	public virtual void splash(int id, Transform hitTarget, int theType, bool dontMoveUp)
	{
		type = theType;
		playerID = id;
		this.dontMoveUp = dontMoveUp;
		// Recording the direct target first means the trigger skips it when it resolves to the
		// same transform, so it is not damaged twice.
		if (hitTarget)
			targets.Add(hitTarget);
		if (!dontDestroySelf)
		{
			LogMgr.Log("<color=green>Activate splash</color>");
			// Detached so it keeps its world position for its 0.5 s life, whatever the former
			// parent does.
			theTransform.parent = null;
			gameObject.SetActive(true);
			if (gameObject.activeSelf) LogMgr.Log("<color=green>Splash is Active</color>");
			Destroy(gameObject, 0.5f);
		}
		else
		{
			gameObject.SetActive(true);
			StartCoroutine(delayedDeactivate());
		}
	}



	public virtual void OnTriggerEnter(Collider other)
	{
		Transform target;
		PlayerController thePlayerController;

		// Resolves to the root, or to a player's controller transform when one is found. This
		// makes child colliders of one player or object count as a single target.
		target = other.transform;
		if (target.root) target = target.root;
		thePlayerController = RCUtils.findPlayerControllerParent(other.transform);
		if (thePlayerController) target = thePlayerController.transform;
		if (target == null) return;
		if (targetAlreadyHit(target)) return;

		Vector3 splashPoint = this.theTransform.position;
		Vector3 targetPoint;
		RaycastHit hit;
		// The check point is raised 0.2 units unless the caller already offset it from the
		// surface.
		if (!dontMoveUp) splashPoint += new Vector3(0, 0.2f, 0);
		// Only one client applies player damage: the attacker's, or the owner's when
		// receiverControlsDamage is set. A player handled by another client falls through to the
		// object checks below.
		if (thePlayerController)
			if ((!receiverControlsDamage && playerID == ClientScript.playerID) || (receiverControlsDamage && thePlayerController.networkPlayerScript.isMine()))
			{
				targetPoint = thePlayerController.theCharacter.transform.position + new Vector3(0, 0.8f, 0);
				// Within 1 unit (squared distance below 1) damage always applies. Otherwise a
				// linecast from the target's chest goes toward the splash; damage applies if it
				// hits nothing, or if its first hit lies within 0.1 units of the chest point.
				if ((splashPoint - targetPoint).sqrMagnitude < 1) thePlayerController.applyPlayerDamage((int)splashDamage, string.Empty, playerID, type);
				else
				{
					if (Physics.Linecast(targetPoint, splashPoint, out hit, GameControllerScript.theInstance.projectileIgnoreMaskIncludeSelf.value))
					{
						if ((hit.point - targetPoint).sqrMagnitude < 0.01f)
							thePlayerController.applyPlayerDamage((int)splashDamage, string.Empty, playerID, type);
					}
					else
						thePlayerController.applyPlayerDamage((int)splashDamage, string.Empty, playerID, type);
				}

				return;
			}
		bool valid;
		OperableController theOperable;
		SpawnableObject spawnableObject;
		Component[] targetScripts;
		if (target && playerID == ClientScript.playerID)
		{
			valid = false;
			targetPoint = target.position + new Vector3(0, 0.5f, 0);
			theOperable = target.GetComponent<OperableController>();
			spawnableObject = target.GetComponent<SpawnableObject>();
			if (theOperable || spawnableObject || target.name == "Target")
			{
				if (Physics.Linecast(targetPoint, splashPoint, out hit, GameControllerScript.theInstance.projectileIgnoreMaskIncludeSelf.value))
				{
					// Valid if the first blocker is within 0.2 units of the target point (0.04
					// squared) or belongs to the target itself.
					if ((hit.point - targetPoint).sqrMagnitude < 0.04f || hit.transform.root == target)
						valid = true;
				}
				else
					valid = true;
				if (valid)
				{
					// Operable damage is credited to ClientScript.serverID and reported at a point
					// 1.8 units above the operable.
					if (theOperable) theOperable.applyDamage((int)splashDamage, string.Empty, ClientScript.serverID, type, theOperable.theTransform.position + new Vector3(0, 1.8f, 0));
					else if (spawnableObject) spawnableObject.applyDamage((int)splashDamage, type);
					if (target.name == "Target")
					{
						// Scores every TargetScript found under the collider that entered, rather
						// than under the resolved root.
						targetScripts = other.GetComponentsInChildren(typeof(TargetScript));
						if (targetScripts != null)
						{
							foreach (TargetScript downTarget in targetScripts)
								downTarget.ApplyScore();
						}
					}
				}
			}
		}
	}

	public virtual IEnumerator delayedDeactivate()
	{
		yield return new WaitForSeconds(0.5f);
		init();
	}

	/// <summary>
	/// Tests and records in one step, so the first call for a target returns false and every later
	/// call in the same activation returns true.
	/// </summary>
	public virtual bool targetAlreadyHit(Transform target)
	{
		foreach (Transform t in targets)
		{
			if (t == target) return true;
		}
		targets.Add(target);
		return false;
	}
}
