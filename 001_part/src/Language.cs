/*
 * Serves localized strings, widths and images for the active language. Each Language holds text
 * groups and named images, and buildIndex turns them into lookup tables by name. The static
 * getters forward to currentLanguage. A lookup by string uses defaultLanguage to find the text's
 * position, then reads the same position in currentLanguage's group, so every language must keep
 * its texts in the same order as the reference. In test mode, found text gets a trailing "*" and
 * missing text a leading "?".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class Language : MonoBehaviour
{
	/// <summary>
	/// Set by LocalizationController.setLanguage; with no current language the string getters
	/// return the key or an empty string, and getImage returns null.
	/// </summary>
	public static Language currentLanguage;
	/// <summary>
	/// Set by LocalizationController.buildReference; its per-group text indexes supply the
	/// positions for every string lookup.
	/// </summary>
	public static Language defaultLanguage;
	
	public int id = -1;
	public string isoCode;
	public ScreenText[] groups;
	public ImageItem[] images;
	
	private Dictionary<string, ScreenText> lookUpDictionary;
	private Dictionary<string, Texture> lookUpImageDictionary;
	
	public static string getText (string text)
	{
		// With no current language the key comes back unchanged; an empty key gives null.
		return currentLanguage ? text != string.Empty ? currentLanguage.m_getText("General", text) + (LocalizationController.theInstance.testMode ? "*" : null) : null : text;
	}
	
	public static string getText (string group, string text)
	{
		// Inside the outer branch currentLanguage is set, so only an empty text leads to
		// string.Empty.
		return currentLanguage ? text != string.Empty || !currentLanguage ? currentLanguage.m_getText(group, text) + (LocalizationController.theInstance.testMode ? "*" : null) : string.Empty : text;
	}
	
	public static string getText (string group, int index)
	{
		return currentLanguage ? currentLanguage.m_getText(group, index) + (LocalizationController.theInstance.testMode ? "*" : null) : string.Empty;
	}

	public static int getTextWidth(string group, int index)
	{
		// Returns 1 when the group is unknown or its stored width is 0; the float is truncated to
		// int.
		return (int)currentLanguage.m_getTextWidth(group, index);
	}
	
	public static Texture getImage (string name)
	{
		return currentLanguage ? currentLanguage.m_getImage(name) : null;
	}
	
	private int getTextIndex(string group, string text)
	{
		return lookUpDictionary[group].getTextIndex(text);
	}
	
	/// <summary>
	/// Must run before any lookup; a later group or image with the same name replaces an earlier
	/// one.
	/// </summary>
	public virtual void buildIndex()
	{
		lookUpDictionary = new Dictionary<string, ScreenText>();
		
		foreach (var group in groups)
			lookUpDictionary[group.name] = group;
		
		lookUpImageDictionary = new Dictionary<string, Texture>();
		
		foreach (var image in images)
			lookUpImageDictionary[image.name] = image.image;
	}
	
	public virtual string m_getText(string group, int index)
	{
		// An unknown group gives an empty string; an index past the end of the group's array
		// throws.
		return !lookUpDictionary.ContainsKey(group) ? string.Empty : lookUpDictionary[group].text[index].value;
	}
	
	public virtual string m_getText(string group, string text)
	{
		if (string.IsNullOrEmpty(text) || text == string.Empty)
			return string.Empty;
		
		ScreenText g = null;
		
		if (lookUpDictionary.ContainsKey(group))
		{
			g = lookUpDictionary[group];
			
			// Normalizes the key the same way ScreenText.buildIndex does, so "Play Now!" becomes
			// "play now" before the reference index is searched.
			var idx = defaultLanguage.getTextIndex (group, text.Replace(".", string.Empty).Replace("!", string.Empty).Replace("\\n", "\n").ToLower());
			// An index of -1, or one beyond this language's shorter group, falls back to the
			// original text.
			return (idx != -1 && idx < g.text.Length) ? g.text[idx].value.Replace ("\\n", "\n") : !LocalizationController.theInstance.testMode ? text : "?" + text;
		}
		
		return string.Empty;
	}
	
	public virtual float m_getTextWidth(string group, int index)
	{
		var w = 1.0f;
		
		if (lookUpDictionary.ContainsKey(group))
		{
			w = lookUpDictionary[group].text[index].width;
			// A stored width of 0 means unset and is treated as 1.
			if (w == 0) w = 1;
		}
		
		return w;
	}
	
	public virtual Texture m_getImage(string name)
	{
		// A null, empty or unknown name gives null.
		return !string.IsNullOrEmpty(name) && name != string.Empty ? !lookUpImageDictionary.ContainsKey(name) ? null : lookUpImageDictionary[name] : null;
	}
}
