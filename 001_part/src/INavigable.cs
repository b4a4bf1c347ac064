using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the full-screen IMGUI menus (despite the name, a MonoBehaviour class). The engine's
/// messages are handed on to the menu's own hooks: Awake to Init, Start to OnStart, Update to
/// OnUpdate and OnGUI to OnDraw.
/// </summary>
[Serializable]
public abstract class INavigable : MonoBehaviour
{
	[NonSerialized]
	public bool showGUI;

	[NonSerialized]
	public float alpha;

	private bool fadingIn;

	public virtual void Awake()
	{
		this.Init();
	}

	public virtual void Start()
	{
		this.OnStart();
	}

	public virtual void Update()
	{
		this.OnUpdate();
	}

	public virtual void OnGUI()
	{
		this.OnDraw();
	}

	public abstract void OnStart();

	public abstract void OnUpdate();

	public abstract void OnDraw();

	public abstract bool IsOpen();

	public abstract void Show();

	public abstract void Show(string state);

	public abstract void Hide();

	public abstract void Init();

	public abstract string GetState();

	public abstract void OnTabSelect(GUIControl c);

	public abstract void OnLoggedIn();

	/// <summary>
	/// Fades alpha in (showing the menu at once) or out (hiding it at the end), over a quarter of a
	/// second. A later fade in the other direction ends this one.
	/// </summary>
	public virtual IEnumerator Fade(bool fadeIn)
	{
		this.fadingIn = fadeIn;
		if (fadeIn)
		{
			this.showGUI = true;
		}
		float target = fadeIn ? 1f : 0f;
		while (this.alpha != target && this.fadingIn == fadeIn)
		{
			this.alpha = Mathf.MoveTowards(this.alpha, target, Time.deltaTime * 4f);
			yield return null;
		}
		if (!fadeIn && !this.fadingIn)
		{
			this.showGUI = false;
		}
	}
}
