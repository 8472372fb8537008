/*
 * Loads two JSON files from a Resources folder beside the program's base directory and turns them
 * into engine objects. Each public property fills a static cache on first read, so each file is
 * parsed at most once and every caller gets the same instances back. Items is returned as parsed.
 * Missions go through Scenes first, because each mission looks up its scene by name. Singleplayer
 * and Multiplayer then build MissionData objects and link each one to the mission it follows.
 */
using System;
using System.IO;
using UnityEngine;

// The data files in Resources/ (copied beside the program from src/Resources): item stats and
// mods, scenes and missions. The builders read them, so the start and the tests share one data set.
[Serializable]
public class ItemsData
{
	/// <summary>
	/// JsonUtility matches fields to JSON keys by name, so these field names must match the keys in
	/// Items.json exactly.
	/// </summary>
	public ItemStatsModel[] weapons, characters, drones, vehicles, abilities, grenades;
	public ModStatsModel[] barrelAttachments, laserSights, targetingSystems, ammoTypes;
	public ModStatsModel[] weaponMaterials, characterMaterials, droneMaterials, vehicleMaterials;
}

[Serializable]
public class SceneEntry
{
	public string sceneName, sceneTitle;
}

[Serializable]
public class MissionEntry
{
	/// <summary>
	/// The after field holds the id of the mission that must come first; a negative value means
	/// there is none. The gameMode and difficulty fields are enum numbers that MakeMissions casts.
	/// </summary>
	public int id, gameMode, difficulty, pointsToWin, after;
	public string missionName, scene;
	public float maxGameTime;
	public bool availableOnStart;
	public int maxWaveNum, bossWaveEvery, startEnemyCount, startEnemyPower, startEnemyTier, currencyReward;
}

[Serializable]
public class MissionsData
{
	public SceneEntry[] scenes;
	public MissionEntry[] singleplayer, multiplayer;
}

public static class Data
{
	static ItemsData items;
	static MissionsData missions;
	static SceneData[] scenes;
	static MissionData[] singleplayer, multiplayer;

	static string Read(string file)
	{
		// The path is built from AppContext.BaseDirectory, not the working directory, so it does
		// not depend on where the program is started from.
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file));
	}

	public static ItemsData Items { get { return items ?? (items = JsonUtility.FromJson<ItemsData>(Read("Items.json"))); } }

	static MissionsData Missions { get { return missions ?? (missions = JsonUtility.FromJson<MissionsData>(Read("Missions.json"))); } }

	public static SceneData[] Scenes
	{
		get
		{
			if (scenes == null)
			{
				// Each SceneData is a fresh ScriptableObject named after its scene, so Scene() can
				// find it by sceneName.
				scenes = Array.ConvertAll(Missions.scenes, s =>
				{
					SceneData sd = ScriptableObject.CreateInstance<SceneData>();
					sd.name = s.sceneName;
					sd.sceneName = s.sceneName;
					sd.sceneTitle = s.sceneTitle;
					sd.sceneSprite = Build.Sprite(s.sceneName);
					return sd;
				});
			}
			return scenes;
		}
	}

	/// <summary>
	/// This is a linear search that returns null when no scene matches, so a mission naming an
	/// unknown scene ends up with a null sceneData.
	/// </summary>
	public static SceneData Scene(string name) { return Array.Find(Scenes, s => s.sceneName == name); }

	public static MissionData[] Singleplayer { get { return singleplayer ?? (singleplayer = MakeMissions(Missions.singleplayer)); } }

	public static MissionData[] Multiplayer { get { return multiplayer ?? (multiplayer = MakeMissions(Missions.multiplayer)); } }

	/// <summary>
	/// It works in two passes because a mission's prerequisite may come later in the array. For
	/// example, an entry with after = 3 gets the result whose id is 3, or null if no id matches.
	/// Links only reach within the same list.
	/// </summary>
	static MissionData[] MakeMissions(MissionEntry[] entries)
	{
		MissionData[] result = Array.ConvertAll(entries, e =>
		{
			MissionData m = ScriptableObject.CreateInstance<MissionData>();
			m.name = e.missionName;
			// As an asset from the editor has it: the key left blank.
			JsonUtility.FromJsonOverwrite("{\"playerPrefsKey\":\"\"}", m);
			m.missionName = e.missionName;
			m.id = e.id;
			m.sceneData = Scene(e.scene);
			// The numbers are cast to the enums with no range check.
			m.gameMode = (PlayerSpawner.GameMode)e.gameMode;
			m.difficulty = (PlayerSpawner.Difficulty)e.difficulty;
			m.maxGameTime = e.maxGameTime;
			m.pointsToWin = e.pointsToWin;
			m.availableOnStart = e.availableOnStart;
			m.maxWaveNum = e.maxWaveNum;
			m.bossWaveEvery = e.bossWaveEvery;
			m.startEnemyCount = e.startEnemyCount;
			m.startEnemyPower = e.startEnemyPower;
			m.startEnemyTier = e.startEnemyTier;
			m.currencyReward = e.currencyReward;
			return m;
		});
		for (int i = 0; i < entries.Length; i++)
			if (entries[i].after >= 0) result[i].availableAfterMission = Array.Find(result, m => m.id == entries[i].after);
		return result;
	}
}
