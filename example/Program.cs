using System;
using UnityEngine;

// The start: registers the scenes and prefabs with the stand-in engine, loads the boot scene, then
// does what the player's touches would, one typed command a line, until "quit" or the end of input.
public static class Program
{
	public static void Register()
	{
		Prefabs.Register();
		BattlePrefabs.Register();
		MenuScene.Register();
		BattleScene.Register();
	}

	/// <summary>A fresh player at the boot scene, run until the menu is up.</summary>
	public static void Boot()
	{
		Register();
		EngineHost.LoadSceneNow("boot");
		EngineHost.Run(1f);
	}

	public static int Main(string[] args)
	{
		Boot();
		Console.WriteLine("Ready. Commands: press Button [index], set Control value, axis Name value, key Name, touch Object dx dy, release Object, wait seconds, show, quit");
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim() == "quit") break;
			try
			{
				Console.Write(Commands.Run(line));
			}
			catch (Exception e)
			{
				if (e is System.Reflection.TargetInvocationException) e = e.InnerException;
				Console.WriteLine("Error: " + e.GetType().Name + ": " + e.Message + (Environment.GetEnvironmentVariable("GAME_DEBUG") != null ? "\n" + e.StackTrace : ""));
			}
		}
		return 0;
	}
}
