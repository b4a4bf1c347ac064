/*
 * Entry types for Language: one text with its display width, and one named image.
 */
using System;

[Serializable]
public class TextItem
{
	public string value;
	public float width;
}

[Serializable]
public class ImageItem
{
	public string name;
	public UnityEngine.Texture image;
}
