using System;
using UnityEngine;

// The start: registers the scenes and prefabs with the stand-in engine, loads the boot scene, then
// does what the player's touches would, one typed command a line.
public static class Program
{
	public static void Register()
	{
		Prefabs.Register();
	}

	public static int Main(string[] args)
	{
		Register();
		return 0;
	}
}
