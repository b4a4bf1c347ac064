/*
 * Two static switches, each false by default as bool fields.
 */
using System;

public class CodeSigner
{
	public static bool active;
	public static bool hashAppDirectory;
}
