using UnityEngine;

// Transform hierarchy helpers.
public class RCUtils
{
	public static string md5Sum(string text)
	{
		byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text));
		return System.Convert.ToHexString(hash).ToLowerInvariant();
	}

	// The PlayerController on the transform or its nearest parent that has one, or null.
	public static PlayerController findPlayerControllerParent(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			PlayerController player = t.GetComponent<PlayerController>();
			if (player) return player;
		}
		return null;
	}

	public static void SetChildrenActive(Transform parent, bool active)
	{
		for (int i = 0; i < parent.childCount; i++)
			parent.GetChild(i).gameObject.SetActive(active);
	}

	public static void setLayerRecursively(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; i++)
			setLayerRecursively(root.GetChild(i), layer);
	}

	// Objects on the Ignore Raycast layer (2) keep it.
	public static void setLayerRecursivelyNotRaycast(Transform root, int layer)
	{
		if (root.gameObject.layer != 2) root.gameObject.layer = layer;
		for (int i = 0; i < root.childCount; i++)
			setLayerRecursivelyNotRaycast(root.GetChild(i), layer);
	}
}
