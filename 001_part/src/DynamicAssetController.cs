using System;
using UnityEngine;

[Serializable]
public class DynamicAssetController : MonoBehaviour
{
	public static string s_baseURL;
	public bool useLocalAssets;
	public string baseURL;
	public string[] mirrors;

	// The platform's folder on the mirrors, named as the loader names it for the shared assets.
	public static string platformPath
	{
		get
		{
			if (Application.platform == RuntimePlatform.WindowsPlayer) return "platform/win/";
			if (Application.platform == RuntimePlatform.OSXPlayer) return "platform/mac/";
			return Application.platform == RuntimePlatform.LinuxPlayer ? "platform/lin/" : string.Empty;
		}
	}
}
