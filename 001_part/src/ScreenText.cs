/*
 * Holds a named group of texts and maps each normalized text to its position. The normalization
 * must match the one in Language.m_getText.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScreenText
{
	public string name;
	public TextItem[] text;
	
	private Dictionary<string, int> lookUpDictionary;
	
	public virtual void  buildIndex()
	{
		lookUpDictionary = new Dictionary<string, int>();
		
		for (var i = 0; i < text.Length; i++)
			lookUpDictionary[text[i].value.Replace(".", string.Empty).Replace("!", string.Empty).Replace("\\n", "\n").ToLower()] = i;
	}
	
	public virtual int getTextIndex(string text)
	{
		// Returns -1 for text that is not indexed.
		return lookUpDictionary.ContainsKey(text) ? lookUpDictionary[text] : -1;
	}
}
