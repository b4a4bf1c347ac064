/*
 * Downloads a progression config as JSON and turns it into ordered item-ID collections, per-level
 * coin and honor multipliers, and a reverse lookup from item ID to collection name. Awake starts
 * the first download. The _Load coroutine polls it and either hands the text to LoadFromJson or
 * retries through LoadFile. A single live instance is kept in a static field, and the static
 * getters route to it. The getters return null until a config has been accepted. GetItem maps a
 * collection and level to an item through SpawnableDataManager, and GetNextItem steps to the
 * following ID in the same collection.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON2;

[Serializable]
public class SpawnableProgressionManager : MonoBehaviour
{
	
	/// <summary>
	/// Set only by the first instance to wake; every static method reads it and returns early, null
	/// or false while it is unset.
	/// </summary>
	[NonSerialized] static SpawnableProgressionManager instance;
	public String url = "http://config.example/misc/prConfig";
	/// <summary>
	/// Joined into the file name in Awake, so version 1 loads url + "_v1.txt".
	/// </summary>
	public int CurrentVersion = 1;
	/// <summary>
	/// Each entry holds a name and its item IDs in upgrade order; an item's index is the level that
	/// _GetItem looks up.
	/// </summary>
	ProgressionCollection[] collections;
	int[] honorMultipliers;
	int[] coinMultipliers;
	/// <summary>
	/// Maps item ID to collection name; an ID listed in two collections ends up pointing at the
	/// later one, because each write overwrites.
	/// </summary>
	Hashtable collectionLookup;
	/// <summary>
	/// Remembered by LoadFile so that passing an empty string reloads the same address.
	/// </summary>
	string lastURL;
	/// <summary>
	/// Becomes true only after a config passes the acceptance check and is fully parsed; IsInit
	/// exposes it to the static getters.
	/// </summary>
	bool init = false;

	[NonSerialized]
	public static int MaxUpgradeLevel = 3;


	//try to refresh from the master server 3 times, with a 10 second delay per attempt
	[NonSerialized]
	public static int MaxRetries = 3;
	/// <summary>
	/// Counts reload attempts across all _Load runs and is reset only in Awake, so MaxRetries caps
	/// the total for this instance.
	/// </summary>
	int retries = 0;
	[NonSerialized]
	public static int RetryDelay = 10;

	public virtual void Awake() //singleton
	{
		// A second manager destroys its own GameObject and keeps the first one active.
		if (instance)
		{
			LogMgr.Log("too many SDMs! Go away!");
			GameObject.Destroy(gameObject);
		}
		else
		{
			instance = this;
			init = false;
			retries = 0;
			LoadFile(url + "_v" + CurrentVersion + ".txt");
		}
	}

	/// <summary>
	/// Clears the arrays but not collectionLookup or init; LoadFromJson builds a new lookup right
	/// after calling this.
	/// </summary>
	public virtual void Init() //init all the SpawnableData objects to null
	{
		collections = null;
		honorMultipliers = null;
		coinMultipliers = null;
		GC.Collect();
	}

	public virtual void LoadFromJson(string json)
	{
		Dictionary<string, object> dict = (Dictionary<string, object>)Json.Deserialize(json);
		int version;
		List<object> dictCollections;

		// Going through ToString and int.Parse accepts the integer as whatever numeric or string
		// type the deserializer produced.
		version = int.Parse(dict["version"].ToString()); //defensive int-parsing
		dictCollections = dict["collections"] as List<object>;

		int maxUpgradeLevel = int.Parse(dict["MaxUpgradeLevel"].ToString());//defensive int-parsing

		if(!dict.ContainsKey("coinmultipliers"))
			LogMgr.Log("??");
		if(!dict.ContainsKey("honormultipliers"))
			LogMgr.Log("?? - 3");

		List<object> coinlist = dict["coinmultipliers"] as List<object>; //defensive int-parsing
		List<object> honorlist = dict["honormultipliers"] as List<object>; //defensive int-parsing
		// Nothing is replaced unless this passes, so a rejected config keeps the previous data.
		// With MaxUpgradeLevel 3, both lists need at least 3 entries, and any extra entries are
		// ignored.
		if (dictCollections == null || coinlist == null || honorlist == null || maxUpgradeLevel < 0 || maxUpgradeLevel > coinlist.Count || maxUpgradeLevel > honorlist.Count)
		{
			LogMgr.Log("progression config rejected");
			return;
		}

		Init();
		// A static field, so the new level cap is visible to every caller, and it also sizes both
		// multiplier arrays.
		MaxUpgradeLevel = maxUpgradeLevel;
		honorMultipliers = new int[MaxUpgradeLevel];
		coinMultipliers = new int[MaxUpgradeLevel];
		collectionLookup = new Hashtable();
		for (int i=0; i<MaxUpgradeLevel; i++)
		{
			coinMultipliers[i] = int.Parse(coinlist[i].ToString()); //defensive int-parsing
			honorMultipliers[i] = int.Parse(honorlist[i].ToString()); //defensive int-parsing
		}
		collections = new ProgressionCollection[dictCollections.Count];
		Dictionary<string, object> dictCollection;
		ProgressionCollection collection;
		UnityScript.Lang.Array dictItemList;
		for (int i = 0; i < dictCollections.Count; i++) //each collection has .name, and .items
		{
			dictCollection = dictCollections[i] as Dictionary<string, object>;

			collection = new ProgressionCollection();
			collection.name = dictCollection["name"].ToString();
			// Coerced through the Boo runtime so the JSON list can be indexed and sized as a
			// UnityScript array.
			dictItemList = (UnityScript.Lang.Array)Boo.Lang.Runtime.RuntimeServices.Coerce(dictCollection["items"], typeof(UnityScript.Lang.Array));
			collection.items = new int[dictItemList.length];
			for (int n = 0; n < dictItemList.length; n++)
			{
				collection.items[n] = int.Parse(dictItemList[n].ToString());
				// Fills the reverse lookup that _GetNextItem uses to find an item's collection
				// without scanning every item.
				collectionLookup[collection.items [n]] = collection.name;
			}
			collections[i] = collection;
		}
		init = true;
		LogMgr.Log("brought in " + dictCollections.Count + " collection(s)!");
	}

	/// <summary>
	/// Polls the request each frame for up to RetryDelay seconds of Time.time. Because that is
	/// scaled game time, a timeScale below 1 stretches the wait.
	/// </summary>
	IEnumerator _Load(string url)
	{
		WWW www;
		float startTime;
		bool success;
		
		www = new WWW(url);
		startTime = Time.time;
		success = false;
		while ((Time.time - startTime) < RetryDelay)
		{
			if (www.isDone)
			{
				success = true;
				break;
			}
			yield return null;
		}
		// An error or a timeout restarts the same address through LoadFile, which also stores it
		// as lastURL. Once retries reaches MaxRetries the coroutine stops without changing the
		// loaded data.
		if (!String.IsNullOrEmpty(www.error))
		{
			if (retries < MaxRetries)
			{
				retries++;
				LoadFile(url);
			}
			yield break;
		}
		if (!success)
		{
			if (retries < MaxRetries)
			{
				retries++;
				LoadFile(url);
			}
			yield break;
		}
		LoadFromJson(www.text);
	}

	/// <summary>
	/// Searches collections linearly by name and treats level as a zero-based index. A level past
	/// the last item, or an unknown name, gives null.
	/// </summary>
	private object _GetItem(String collection, int level)
	{
		for (int i = 0; i < collections.Length; i++)
		{
			if (collections[i].name == collection)
			{
				ProgressionCollection pCollection = collections[i];
				if (level > pCollection.items.Length - 1)
					return null;
				return SpawnableDataManager.GetItem(pCollection.items[level]);
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the collection through the lookup and returns the item after itemID. With items [5, 8,
	/// 12], 8 yields item 12, while 12 yields null because it is last. An ID missing from the
	/// lookup matches no name and gives null.
	/// </summary>
	private object _GetNextItem(int itemID)
	{
		for( int i = 0; i < collections.Length; i++ ) {
			if( collections[i].name == (string)collectionLookup[itemID] ) {
				int len = collections[i].items.Length;
				if( collections[i].items[len-1] == itemID ) {
					return null;
				} else {
					for( int j = 0; j < len; j++ ) {
						if( collections[i].items[j] == itemID ) {
							return SpawnableDataManager.GetItem(collections[i].items[j+1]);
						}
					}
				}
			}
		}
		return null;
	}


	public static bool IsInit() { return instance ? instance.init : false; }

	public static void LoadFile(String url)
	{
		if (!instance) return;
		// An empty string means to repeat the last address; any other address replaces it.
		if (url == String.Empty)
			url = instance.lastURL;
		else instance.lastURL = url;

		instance.StartCoroutine(instance._Load(url));
	}

	/// <summary>
	/// Starts a fresh download of lastURL without resetting retries.
	/// </summary>
	public static void Update()
	{
		if (instance.lastURL != String.Empty)
			instance.StartCoroutine(instance._Load(instance.lastURL));
	}

	/// <summary>
	/// Returns null until a config has been accepted, so callers must handle null both before
	/// loading and for out-of-range levels.
	/// </summary>
	public static object GetItem(string collection, int level)
	{
		if (IsInit())
			return instance._GetItem(collection, level);
		return null;
	}

	public static object GetNextItem(int itemID)
	{
		if (IsInit())
			return instance._GetNextItem(itemID);
		return null;
	}
}
