/*
 * Checks game rules on a started mission by calling components directly instead of using the UI.
 * StartTraining switches auto fire off through its pref, boots, starts the selected mission and
 * waits for it to load. The SpawnEnemy overload wraps the harness's spawn and sets the enemy's
 * drop chance: 0 where drops would clutter the check, 100 where drops are tested. The cloud test
 * works from the menu alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: ammo, kill credit, drops and the cloud save's merge.
public class RulesTests : GameTest
{
	void StartTraining()
	{
		// Stored before Boot so the booted game starts with auto fire off.
		PlayerPrefs.SetInt("enableAutoFire", 0);
		Boot();
		Run("press PlayButton");
		Run("press StartMissionButton");
		Run("wait 3");
	}

	static CharacterStats SpawnEnemy(Vector3 position, float dropChance)
	{
		CharacterStats enemy = SpawnEnemy(position);
		enemy.GetComponentInChildren<BonusSpawner>().overallDropChance = dropChance;
		return enemy;
	}

	[Fact]
	public void Ammo_ReservesRefuseWhenUnlimitedOrFullAndReloadTakesFromTheReserve()
	{
		StartTraining();
		WeaponManager weapons = PlayerSpawner.myActivePlayer.GetComponent<WeaponManager>();
		// Both refuse: the secondary because its ammo is unlimited, the primary because its
		// reserve is already full.
		Assert.False(weapons.RecieveAmmo(WeaponManager.WeaponType.Secondary, 100, false));
		Assert.False(weapons.RecieveAmmo(WeaponManager.WeaponType.Primary, 100, false));

		for (int i = 0; i < 10; i++) weapons.UpdateAmmo(-1);
		Run("touch WeaponSwipeManager 0 0");
		Run("release WeaponSwipeManager");
		Run("wait 1.2");
		// Ten shots and a reload refill the magazine to 30 from the reserve: 300 - 10 = 290.
		// Receiving 600 is then accepted but caps the reserve at 300.
		Assert.Equal("30/290", Find<WeaponSwipeManager>().ammoText.text);
		Assert.True(weapons.RecieveAmmo(WeaponManager.WeaponType.Primary, 600, false));
		Assert.Equal("30/300", Find<WeaponSwipeManager>().ammoText.text);

		for (int i = 0; i < 30; i++) weapons.UpdateAmmo(-1);
		// An emptied magazine blocks shooting until the reload finishes within 1.2 s.
		Assert.False(weapons.CanShoot());
		Run("wait 1.2");
		Assert.True(weapons.CanShoot());
	}

	[Fact]
	public void Kills_OnlyTheLocalKillerScoresAndAPlayerDeathCounts()
	{
		StartTraining();
		int before = ScoreManager.GetScore();
		CharacterStats enemy = SpawnEnemy(new Vector3(30f, 0f, 30f), 0f);
		Run("wait 0.1");
		// Attacker id -777 is no player, so the enemy dies (its destroyed object tests false)
		// without changing the score.
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 1000f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, -777);
		Run("wait 0.1");
		Assert.False(enemy);
		Assert.Equal(before, ScoreManager.GetScore());

		PlayerSpawner.myActivePlayer.GetComponent<CharacterStats>().TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, Vector3.zero, Vector3.zero, 0f, 0f, -777);
		Run("wait 0.1");
		Assert.Equal(1, PlayerSpawner.myScoreCounter.deaths);
		Transform feed = Find<NetworkMsgVisualizer>().killMessagePanelPlayer;
		Assert.Equal(1, feed.childCount);
		// Hidden and shown again, the message still runs out.
		feed.gameObject.SetActive(false);
		feed.gameObject.SetActive(true);
		Run("wait 4");
		Assert.Equal(0, feed.childCount);
	}

	[Fact]
	public void Drops_ADeadEnemyDropsItsBonusPack()
	{
		StartTraining();
		CharacterStats enemy = SpawnEnemy(new Vector3(30f, 0f, 30f), 100f);
		Run("wait 0.1");
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 1000f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("wait 0.1");
		Assert.Single(Object.FindObjectsOfType<Bonus>());

		// Each roll hands out its own drops only.
		BonusSpawner spawner = SpawnEnemy(new Vector3(30f, 0f, 30f), 100f).GetComponentInChildren<BonusSpawner>();
		// Two calls in a row each return bonusDropCount items, so a pack does not carry over drops
		// from an earlier roll.
		Assert.Equal(spawner.bonusDropCount, spawner.GetBonusPack().Count);
		Assert.Equal(spawner.bonusDropCount, spawner.GetBonusPack().Count);
	}

	[Fact]
	public void Blasts_HitATargetWithinAThirdOfTheRadiusThatTheirRayMisses()
	{
		StartTraining();
		CharacterStats enemy = SpawnEnemy(new Vector3(30f, 0f, 30f), 0f);
		// AI off keeps the enemy still inside the zone for the 1.5 s it burns.
		enemy.GetComponent<Ai>().enabled = false;
		Run("wait 0.1");
		// The burning zone starts inside the enemy's collider, so its line-of-sight ray misses it.
		Prefabs.Get("BurnZone").Spawn(enemy.transform.position + Vector3.up).GetComponent<Bullet>().SetBullet(PlayerSpawner.PlayerId, PlayerSpawner.TeamId, 10f, 0f, -1);
		Run("wait 1.5");
		Assert.True(enemy.currentHealth < enemy.maxHealth);
	}

	[Fact]
	public void BossField_BurnsWhoeverNearItIsNotOfItsTeam()
	{
		StartTraining();
		Vector3 at = PlayerSpawner.myActivePlayer.transform.position;
		CharacterStats boss = SpawnEnemy(at + new Vector3(3f, 0f, 0f), "EnemyT5");
		CharacterStats minion = SpawnEnemy(at + new Vector3(-3f, 0f, 0f), 0f);
		// The boss sits 3 units from the player and the minion 3 units the other way, both still.
		// The player takes damage while the minion stays at full health.
		boss.GetComponent<Ai>().enabled = minion.GetComponent<Ai>().enabled = false;
		CharacterStats player = PlayerSpawner.myActivePlayer.GetComponent<CharacterStats>();
		Run("wait 1.5");
		Assert.True(player.currentHealth < player.maxHealth);
		Assert.Equal(minion.maxHealth, minion.currentHealth);
	}

	[Fact]
	public void CloudSave_FailsSignedOutAndSynchroniseNeverLowersTheLevel()
	{
		Boot();
		Run("press GPSaveButton");
		// Saving while signed out writes no save-games file.
		Assert.False(System.IO.File.Exists(PlayerPrefs.FilePath + ".savedgames"));

		Run("press GPSignInButton");
		Run("press GPSaveButton");
		// The save was taken before the 7000 experience that brought level 2. Neither sync nor
		// load brings the level back down.
		CurrencyExpManager.ChangeExperienceCount(7000);
		Assert.Equal(2, ExperienceVisualizer.GetLevel());
		Run("press GPSyncButton");
		Assert.Equal(2, ExperienceVisualizer.GetLevel());
		Run("press GPLoadButton");
		Assert.Equal(2, ExperienceVisualizer.GetLevel());
	}
}
