/*
 * A serializable pair of a name and an integer array.
 */
using System;

[Serializable]
public class ProgressionCollection
{
	public string name;
	public int[] items;
}
