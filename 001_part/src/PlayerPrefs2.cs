/*
 * Each key-value call goes either to Unity's PlayerPrefs or to a lazily loaded string dictionary,
 * chosen on every call by useCustom. In the custom path integers are kept as their decimal text,
 * so GetInt and SetInt work through the string members.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// PlayerPrefs, or with useCustom (Mac App Store builds) its own store: a file in the persistent
/// data path, read on first use and written on every change, so it too survives a restart.
/// </summary>
public class PlayerPrefs2
{
	public static bool useCustom;

	/// <summary>
	/// The cached custom dictionary stays null until custom() first runs; each custom-path caller
	/// goes through custom() before write() serializes it.
	/// </summary>
	private static Dictionary<string, string> store;

	private static string path()
	{
		return Path.Combine(Application.persistentDataPath, "PlayerPrefs2.json");
	}

	private static Dictionary<string, string> custom()
	{
		if (store == null)
		{
			store = File.Exists(path()) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path())) : new Dictionary<string, string>();
		}
		return store;
	}

	private static void write()
	{
		// The data folder may not exist yet on a first save; CreateDirectory does nothing when it
		// already does.
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(path(), JsonSerializer.Serialize(store));
	}

	public static bool HasKey(string key)
	{
		return useCustom ? custom().ContainsKey(key) : PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		if (useCustom)
		{
			custom().Remove(key);
			write();
		}
		else
		{
			PlayerPrefs.DeleteKey(key);
		}
	}

	public static string GetString(string key, string defaultValue)
	{
		string value;
		if (useCustom)
		{
			return custom().TryGetValue(key, out value) ? value : defaultValue;
		}
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		if (useCustom)
		{
			custom()[key] = value;
			write();
		}
		else
		{
			PlayerPrefs.SetString(key, value);
		}
	}

	public static int GetInt(string key, int defaultValue)
	{
		int value;
		if (useCustom)
		{
			// A missing key, or text that does not parse as an integer, gives defaultValue: "12"
			// gives 12, "x" gives the default.
			return int.TryParse(GetString(key, string.Empty), out value) ? value : defaultValue;
		}
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		if (useCustom)
		{
			SetString(key, value.ToString());
		}
		else
		{
			PlayerPrefs.SetInt(key, value);
		}
	}
}
