/*
 * Plays a bullet-feed animation clip on each shot and shows or hides an ammo belt object. It
 * remembers the belt's visibility so the belt is put back in that state whenever the component is
 * enabled again. Awake must run first, because it registers the clip that playFireAnimation
 * depends on.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BulletAnimation_BulletFeed : MonoBehaviour
{
	public Animation feedAnimation;

	public AnimationClip feedAnimationClip;

	public GameObject ammoBelt;

	public float speed;

	private bool visible;

	private AnimationState bulletFeedState;

	private Renderer ammoBeltRenderer;

	public BulletAnimation_BulletFeed()
	{
		this.speed = 1f;
		this.visible = true;
	}

	public virtual void Awake()
	{
		if (this.ammoBelt == null)
		{
			Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("The variable ammoBelt of BulletAnimation_BulletFeed has not been assigned (", this.transform.root.name), ")."));
			// Returning here leaves bulletFeedState null, so playFireAnimation then does nothing.
			return;
		}
		this.ammoBeltRenderer = this.ammoBelt.GetComponent<Renderer>();
		this.feedAnimation.playAutomatically = false;
		this.feedAnimation.AddClip(this.feedAnimationClip, "BulletFeed");
		this.bulletFeedState = this.feedAnimation["BulletFeed"];
		this.bulletFeedState.normalizedSpeed = this.speed;
		this.feedAnimation["BulletFeed"].layer = 2;
	}

	public virtual void playFireAnimation()
	{
		if (this.bulletFeedState == null)
		{
			return;
		}
		// A zero fade with PlayNow restarts the feed clip at once, even if the previous shot's
		// feed is still playing.
		this.feedAnimation.CrossFadeQueued(this.bulletFeedState.name, 0f, QueueMode.PlayNow);
		this.bulletFeedState.enabled = true;
	}

	public virtual void loadRound()
	{
		if (this.ammoBelt == null)
		{
			return;
		}
		this.visible = true;
		this.ammoBelt.SetActive(this.visible);
		if (this.ammoBeltRenderer)
		{
			this.ammoBeltRenderer.enabled = this.visible;
		}
	}

	public virtual void playAmmoOutAnimation()
	{
		if (this.ammoBelt == null)
		{
			return;
		}
		this.visible = false;
		this.ammoBelt.SetActive(this.visible);
	}

	public virtual void OnEnable()
	{
		if (this.ammoBelt == null)
		{
			return;
		}
		// Reapplies the last visibility chosen by loadRound or playAmmoOutAnimation; it starts as
		// true.
		this.ammoBelt.SetActive(this.visible);
	}

	public virtual void Main()
	{
	}
}
