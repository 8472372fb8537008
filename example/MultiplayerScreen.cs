using UnityEngine;
using UnityEngine.UI;

// The menu's multiplayer screen: lobby, server list, server creation and password check.
public static class MultiplayerScreen
{
	public static void Build(MenuManager menu)
	{
	}
}
