using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh player: no objects, fresh PlayerPrefs in a file of its own.
public abstract class GameTest : IDisposable
{
	readonly string prefsPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefsPath);
		EngineHost.Reset();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		File.Delete(prefsPath);
	}
}
