// The in-match HUD of the GameClient scene, minimal: HUDController (team colours, class icons, the players' marker
// prefab) and its uGUI view HUDCtrl, with what HUDController.Start reads.
using StandIn;
using UnityEngine;

public static class HudScene
{
	public static void Create()
	{
		GUIControl.TheSkin = ScriptableObject.CreateInstance<GUISkin>();
		GUIControl.TheSkin.customStyles = new GUIStyle[17];
		World.Create<HUDCtrl>("HUDCtrl", h => h.canvas = h.gameObject.AddComponent<Canvas>());
		GameControllerScript.theHudController = World.Create<HUDController>("HUDController", h =>
		{
			h.teamColors = new[] { Color.blue, Color.red };
			h.classIcons = new Texture2D[7];
			for (int i = 0; i < h.classIcons.Length; i++) h.classIcons[i] = new Texture2D(22, 22) { name = "class" + i };
			GameObject prefabs = new GameObject("HUDPrefabs");
			prefabs.SetActive(false);
			h.hudObjectPrefab = new GameObject("HUDObject");
			h.hudObjectPrefab.transform.parent = prefabs.transform;
			h.hudObjectPrefab.AddComponent<HUDObject>();
			h.vehicleHUDCanvasObject = new GameObject("VehicleHUD");
			h.vehicleHUDCanvas = h.vehicleHUDCanvasObject.AddComponent<Canvas>();
		});
	}
}
