using System;

public class PlayerPrefs2
{
	public static bool useCustom;
}
