using System;
using UnityEngine;

// A marker on the minimap and screen for an objective, player or vehicle; HUDController lists and draws them.
[Serializable]
public class HUDObject : MonoBehaviour
{
	public string letter = string.Empty;
	public bool alwaysDraw;
	public bool showOffscreen;
	// Far, near and minimap icons.
	public Texture primaryTexture;
	public Texture secondaryTexture;
	public Texture minimapTex;
	public Transform primaryTransform;
	public Transform secondaryTransform;
	// The distance origin.
	public Transform theTransform;
	public Transform minimapTransform;
	public Material mapMaterial;
	public Renderer mapObject;
	// Near and far distance thresholds.
	public float minDistance = 10f;
	public float maxDistance = 100f;
	public float heightInMinimap;
	public float scaleInMinimap = 1f;
	[NonSerialized]
	public ControllingTeam curTeam;
	[NonSerialized]
	public int team1Count;
	[NonSerialized]
	public int team2Count;
	[NonSerialized]
	public bool isActive = true;
	[NonSerialized]
	public bool wasActive;
	[NonSerialized]
	public bool isPlayerObject;
	[NonSerialized]
	public NetworkPlayerScript networkPlayer;
	[NonSerialized]
	public OperableController operable;
	[NonSerialized]
	public int id;
	[NonSerialized]
	public int primarySpriteID = -1;
	[NonSerialized]
	public int secondarySpriteID = -1;
	[NonSerialized]
	public int minimapSpriteID = -1;
	// The cached squared distance and near/mid/far state.
	[NonSerialized]
	public int lastDistance = -1;
	[NonSerialized]
	public int lastDistanceState = -1;
	// Capture or objective progress, 0..1.
	[NonSerialized]
	public float progress;

	public virtual float GetProgress()
	{
		return progress;
	}

	// Each marker colours its own copy of the icon's material.
	public virtual void Awake()
	{
		mapMaterial = mapObject.material;
	}

	// Objectives and vehicles join the HUD when they appear; a player's marker joins in SetAsPlayer.
	public virtual void Start()
	{
		if (!isPlayerObject) HUDController.AddHUDObject(this);
	}

	public virtual void OnDestroy()
	{
		HUDController.RemoveHUDObject(this);
	}

	// HUDController colours and places a player's marker each frame from its network player. A body's marker
	// is set again at each spawn and joins once.
	public virtual void SetAsPlayer(NetworkPlayerScript player)
	{
		isPlayerObject = true;
		networkPlayer = player;
		if (!HUDController.hudObjects.Contains(this)) HUDController.AddHUDObject(this);
	}
}
