using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh player: no objects, fresh PlayerPrefs in a file of its own. Jobs are
// driven as the start's typed commands drive them.
public abstract class GameTest : IDisposable
{
	readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
		EngineHost.Reset();
		EngineHost.ThrowExceptions = true;
	}

	public void Dispose()
	{
		EngineHost.ThrowExceptions = false;
		EngineHost.Reset();
		foreach (string f in Directory.GetFiles(Path.GetDirectoryName(prefsPath), Path.GetFileName(prefsPath) + "*")) File.Delete(f);
	}

	/// <summary>Starts the program, as a new run does, on this test's PlayerPrefs.</summary>
	protected void Boot()
	{
		EngineHost.Reset();
		Program.Boot();
	}

	protected static string Run(string command) { return Commands.Run(command); }

	/// <summary>The command is refused: no control of that name that a finger reaches, or no such command.</summary>
	protected static void Refused(string command) { Assert.Throws<ArgumentException>(() => Commands.Run(command)); }

	/// <summary>From the menu, as the player does: pick the mission on the map and launch it.</summary>
	protected void StartMission(int levelButton)
	{
		Boot();
		Run("press PlayButton");
		Run("press LevelButton" + levelButton);
		Run("press StartMissionButton");
		Run("wait 3");
	}

	protected static GameObject Player { get { return PlayerSpawner.myActivePlayer; } }

	protected static CharacterStats[] Actors(string prefab)
	{
		return UnityEngine.Object.FindObjectsOfType<CharacterStats>().Where(c => c.name == prefab + "(Clone)").ToArray();
	}

	protected static CharacterStats SpawnEnemy(Vector3 position, string prefab = "EnemyT1")
	{
		GameObject enemy = PhotonNetwork.InstantiateSceneObject(prefab, position, Quaternion.identity, 0, null);
		enemy.GetComponent<NetworkAgent>().SetCharacter(-777, -777, 0);
		return enemy.GetComponent<CharacterStats>();
	}

	protected static T Find<T>(string objectName = null) where T : Component
	{
		return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => objectName == null || c.name == objectName);
	}

	protected static string TextOf(string objectName)
	{
		return GameObject.Find(objectName).GetComponent<UnityEngine.UI.Text>().text;
	}

	protected static bool Active(string objectName) { return GameObject.Find(objectName) != null; }
}
