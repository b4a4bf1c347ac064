// The match scene's game mode, as code that creates its objects: a two-team Territories match with its controller and
// two control points with their markers (A and B). GAME_NETWORK (server, client or both; default client) says which sides this process plays.
using System;
using StandIn;
using UnityEngine;

public static class GameModeScene
{
	public static void Create()
	{
		string network = Environment.GetEnvironmentVariable("GAME_NETWORK") ?? "client";
		NetworkFunctions.network.isServer = network == "server" || network == "both";
		NetworkFunctions.network.isClient = network == "client" || network == "both";
		ClientScript.teamCount = 2;
		ClientScript.teamScore = new int[2];
		World.Create<ControlPoint>("ControlPoint A", p => { p.tagName = "CapturePoint"; p.id = 0; p.captureName = "Alpha"; Area(p, Vector3.zero, "A"); });
		World.Create<ControlPoint>("ControlPoint B", p => { p.tagName = "CapturePoint"; p.id = 1; p.captureName = "Bravo"; Area(p, new Vector3(40f, 0f, 40f), "B"); });
		World.Create<GameModeController>("GameModeController", c =>
		{
			c.gameMode = new GameMode { teams = 2, maxScore = 500, timeLimit = 900 };
			c.mode = c.gameObject.AddComponent<Territories_GameMode>();
		});
	}

	// The zone's area, 10 m across, and its lettered marker on the screen and the minimap.
	static void Area(ControlPoint point, Vector3 position, string letter)
	{
		point.transform.position = position;
		BoxCollider area = point.gameObject.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(10f, 4f, 10f);
		HUDObject marker = point.gameObject.AddComponent<HUDObject>();
		marker.letter = letter;
		marker.theTransform = marker.primaryTransform = marker.secondaryTransform = point.transform;
		marker.minimapTransform = new GameObject("Map icon").transform;
		marker.minimapTransform.SetParent(point.transform, false);
		marker.mapObject = marker.minimapTransform.gameObject.AddComponent<MeshRenderer>();
	}
}
