/*
 * Keeps a single instance that owns the language list. On first Awake it numbers the languages,
 * indexes internalLanguage as the reference and makes language current. The reference has to be
 * built before the current language, because string lookups depend on the reference's indexes.
 */
using System;
using UnityEngine;

[Serializable]
public class LocalizationController : MonoBehaviour
{
	public bool testMode;
	
	public Language language;
	public Language internalLanguage;
	public Language[] languages;
	
	public static LocalizationController theInstance;
	
	public virtual void  Awake()
	{
		// A second controller destroys its own object and keeps the first.
		if (theInstance)
		{
			Destroy(gameObject);
		}
		else
		{
			theInstance = this;
			
			for (var i = 0; i < theInstance.languages.Length; i ++)
				theInstance.languages[i].id = i;
			
			buildReference(internalLanguage);
			setLanguage(language);
		}
	}
	
	public static void  setLanguage(string name)
	{
		
		// A name that matches no language leaves the current language unchanged.
		foreach (var l in LocalizationController.theInstance.languages)
		{
			if (l.name == name)
			{
				setLanguage(l);
				break;
			}
		}
	}
	
	/// <summary>
	/// Only changes the language field; the change takes effect on the next Awake of the instance,
	/// or when the field is passed to setLanguage.
	/// </summary>
	public virtual void  setMyLanguage(string name)
	{
		foreach (var l in languages)
		{
			if (l.name == name)
			{
				language = l;
				break;
			}
		}
	}
	
	public static void setLanguage(Language l)
	{
		Language.currentLanguage = l;
		l.buildIndex();
	}
	
	public static void buildReference(Language l)
	{
		Language.defaultLanguage = l;
		l.buildIndex();

		// Only the reference language needs per-text indexes, since other languages are read by
		// position.
		foreach (var group in l.groups)
		    group.buildIndex();
	}
}
