// The start: plays the Unity player's part. It registers the scenes, loads the first (Loader, or the one named as the
// first argument), runs frames until that scene has handed on, then reads input lines from stdin
// (key P, hold LeftControl, release LeftControl, click SUBMIT, type some text, wait 2, quit) and prints the log, the
// RPCs sent to the game server and, after each input line, the last frame's screen list.
using System;
using StandIn;
using UnityEngine;

public static class Program
{
	static int printed, printedRPCs;

	public static int Main(string[] args)
	{
		Scenes.Register();
		string first = args.Length > 0 ? args[0] : "Loader";
		World.LoadScene(first);
		World.RunUntil(() => World.LoadedScene != first, 20f);
		World.RunFrames(1);
		Print(false);
		string line;
		while (!World.QuitCalled && (line = Console.ReadLine()) != null)
		{
			string[] parts = line.Trim().Split(' ', 2);
			string arg = parts.Length > 1 ? parts[1] : "";
			switch (parts[0])
			{
				case "key": World.Press(Key(arg)); World.RunFrames(1); break;
				case "hold": World.Hold(Key(arg)); World.RunFrames(1); break;
				case "release": World.Release(Key(arg)); World.RunFrames(1); break;
				case "click": World.Click(arg); World.RunFrames(1); break;
				case "type": World.Type(arg); World.RunFrames(1); break;
				case "wait": World.RunSeconds(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "quit": Print(false); return 0;
				case "": continue;
				default: Console.WriteLine("? " + line); continue;
			}
			Print(true);
		}
		Print(false);
		return 0;
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

	static void Print(bool screen)
	{
		for (; printed < World.Log.Count; printed++) Console.WriteLine(World.Log[printed]);
		for (; printedRPCs < NetworkView.sent.Count; printedRPCs++) Console.WriteLine("RPC " + NetworkView.sent[printedRPCs].name + " " + string.Join(", ", NetworkView.sent[printedRPCs].args));
		if (!screen) return;
		Console.WriteLine("-- screen (" + World.LoadedScene + ", t=" + Time.time.ToString("0.00") + ") --");
		foreach (string s in World.Screen) Console.WriteLine(s);
	}
}
