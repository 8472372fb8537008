/*
 * Runs scripted missions that check the armory's loadout in play. Each test writes loadout choices
 * to PlayerPrefs before the StartMission meant to use them, then drives play through Run commands
 * such as touch, release, press and wait. Afterwards it checks health values, the components found
 * on the player and the objects present in the scene. Refused stands where a button press is
 * expected not to go through. Some tests call StartMission a second time to try a second loadout
 * in a fresh mission.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The armory's weapons, mods, abilities, grenades and drones, used in a mission.
public class ArsenalTests : GameTest
{
	/// <summary>
	/// The true argument includes inactive children, so a weapon that is not in hand is still
	/// found; First throws if no Shooter has that weaponId.
	/// </summary>
	static Shooter Gun(int weaponId) { return Player.GetComponentsInChildren<Shooter>(true).First(s => s.weaponId == weaponId); }

	[Fact]
	public void Mods_ArmoryModsChangeTheWeaponInBattle()
	{
		Boot();
		// Three weapon mods are unlocked for id 10, the same id passed to Gun and GetItemStats
		// below, before the mission starts.
		ItemUnlocksData.UnlockMod(ItemUnlocksData.ItemType.Weapon, ItemUnlocksData.ModType.WeaponBarrelAttachment, 10, 1, 3);
		ItemUnlocksData.UnlockMod(ItemUnlocksData.ItemType.Weapon, ItemUnlocksData.ModType.WeaponAmmoType, 10, 1, 3);
		ItemUnlocksData.UnlockMod(ItemUnlocksData.ItemType.Weapon, ItemUnlocksData.ModType.WeaponLaserSight, 10, 1, 3);
		StartMission(0);
		ShooterBullet gun = (ShooterBullet)Gun(10);
		ItemStatsModel item = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, 10);
		// Expected values are the base stats scaled, compared to 3 decimal places. Damage and
		// distance go up by 15% and recoil x drops to 80%, so a base damage of 20 must read 23.
		Assert.Equal(item.damage * 1.15f, gun.damage, 3);
		Assert.Equal(item.recoil.x * 0.8f, gun.recoilValues.x, 3);
		Assert.Equal(item.distance * 1.15f, gun.distance, 3);
		Assert.Equal("BulletFastFire", gun.bulletPrefab.name);
		Assert.Equal(1, gun.GetComponent<WeaponCustomizer>().barrelAttachmantPos.childCount);

		// Fitted again, the mods give their bonus once.
		WeaponCustomizer customizer = gun.GetComponent<WeaponCustomizer>();
		customizer.SetShooter();
		// Comparing against base × 1.15 rather than 1.15² catches a bonus applied twice: 20 must
		// stay 23, not 26.45.
		Assert.Equal(item.damage * 1.15f, gun.damage, 3);
		// A barrel taken off stays off through the next fitting, and the one fitted after stays.
		customizer.SetShooter(0, 1, 0, 1, 0);
		customizer.SetShooter(0, 1, 0, 1, 0);
		customizer.SetShooter(1, 1, 0, 1, 0);
		// The barrel count is taken after frames have run, so it reflects attachments added or
		// removed by the three fittings.
		Run("wait 0.1");
		Assert.Equal(1, customizer.barrelAttachmantPos.childCount);
	}

	[Fact]
	public void Weapons_BeamBlastsWhereItReachesAndSmartRocketsHome()
	{
		// With auto fire and auto aim off, the gun fires only on the touch below. Weapon 11 is
		// primary and 26 is special, and 26 is switched to later by WeaponButton3.
		PlayerPrefs.SetInt("enableAutoFire", 0);
		PlayerPrefs.SetInt("enableAutoAim", 0);
		PlayerPrefs.SetInt(ArmoryManager.primaryWeaponPrefsKey, 11);
		PlayerPrefs.SetInt(ArmoryManager.specialWeaponPrefsKey, 26);
		StartMission(0);
		Transform barrel = Gun(11).transform;
		// The enemy goes 8 units along the barrel's aim with the barrel's height removed. A barrel
		// at y 1.5 puts it 8 ahead at y 0.
		CharacterStats enemy = SpawnEnemy(barrel.position + barrel.forward * 8f - Vector3.up * barrel.position.y, "EnemyT3");
		Run("wait 0.1");
		float health = enemy.currentHealth;
		Run("touch TouchPadLook 0 0");
		Run("wait 0.5");
		Run("release TouchPadLook");
		Assert.True(enemy.currentHealth < health);

		// A smart rocket turns onto the nearest enemy that it would miss flying straight.
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("press WeaponButton3");
		Run("wait 1.5");
		barrel = Gun(26).transform;
		// This enemy is 20 ahead and 3 to the right, about 8.5° (atan of 3/20) off the straight
		// line, so a rocket that does not turn misses it.
		CharacterStats aside = SpawnEnemy(barrel.position + barrel.forward * 20f + barrel.right * 3f - Vector3.up * barrel.position.y, "EnemyT3");
		Run("wait 0.1");
		Vector3 straight = barrel.forward;
		Run("touch TouchPadLook 0 0");
		Run("release TouchPadLook");
		Run("wait 0.2");
		// First throws if no smart rocket is in the scene 0.2 s after the shot.
		Transform rocket = Object.FindObjectsOfType<BulletSmart>().First().transform;
		// More than 3° off the first heading shows a turn, and within 10° of the line to the enemy
		// shows the turn was toward it.
		Assert.True(Vector3.Angle(straight, rocket.forward) > 3f);
		Assert.True(Vector3.Angle(aside.transform.position - rocket.position, rocket.forward) < 10f);
	}

	[Fact]
	public void Fields_HealingFieldHealsOnlyItsTeamAndTheForceFieldHidesThePlayer()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		PlayerPrefs.SetInt(ArmoryManager.specialAbilityPrefsKey, 2);
		StartMission(3);
		CharacterStats stats = Player.GetComponent<CharacterStats>();
		CharacterStats target = Actors("TrainingTarget")[0];
		// The target is moved 2 units from the player, inside the field, so its unchanged health
		// shows the heal skips it.
		target.transform.position = Player.transform.position + new Vector3(2f, 0f, 0f);
		Run("wait 20");
		target.TakeDamage(Bullet.DamageType.Ballistic, 10f, 1f, target.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		float targetHealth = target.currentHealth;
		stats.TakeDamage(Bullet.DamageType.Ballistic, 100f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		float health = stats.currentHealth;
		Run("press UltimateButton");
		Run("wait 3");
		// After losing 100, the player must be back by at least 20 within 3 s of the press.
		Assert.True(stats.currentHealth >= health + 20f);
		Assert.Equal(targetHealth, target.currentHealth);

		// The ability choice changes from 2 to 1, and the mission restarts so that the new ability
		// is used.
		PlayerPrefs.SetInt(ArmoryManager.specialAbilityPrefsKey, 1);
		StartMission(3);
		Run("wait 20");
		Run("press UltimateButton");
		Run("wait 2");
		Assert.True(Player.GetComponent<CharacterStats>().MySearchableCharacter.IsInvisible);
		Assert.NotEmpty(Object.FindObjectsOfType<ForceFieldSimple>());
		// Eight seconds after the press, invisibility has ended and the field object is gone.
		Run("wait 6");
		Assert.False(Player.GetComponent<CharacterStats>().MySearchableCharacter.IsInvisible);
		Assert.Empty(Object.FindObjectsOfType<ForceFieldSimple>());
	}

	[Fact]
	public void Grenades_AFragBlastHurtsWhatLandsWithinItsRadius()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		StartMission(3);
		Run("press GrenadeThrowButton");
		Run("wait 1.5");
		// Single throws unless exactly one grenade exists 1.5 s after the throw.
		Transform grenade = Object.FindObjectsOfType<BulletSlowNetworked>().Single().transform;
		// The enemy is spawned 5 units along x from where the grenade is at that moment, then
		// given 3 s for the blast.
		CharacterStats enemy = SpawnEnemy(grenade.position + new Vector3(5f, 0f, 0f), "EnemyT3");
		Run("wait 3");
		Assert.True(enemy.currentHealth < enemy.maxHealth);
	}

	[Fact]
	public void Dispenser_TheSupportDroneDropsOneThatHealsItsTeamEachTick()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		PlayerPrefs.SetInt(ArmoryManager.supportPrefsKey, 2);
		StartMission(3);
		Run("press DroneButton");
		CharacterStats enemy = SpawnEnemy(Player.transform.position + new Vector3(0f, 0f, 12f), "EnemyT3");
		// Polls every 0.1 s for up to 40 steps (4 s), stopping once a Dispenser exists; Single
		// below fails on none or several.
		for (int i = 0; i < 40 && Actors("Dispenser").Length == 0; i++) Run("wait 0.1");
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		CharacterStats dispenser = Actors("Dispenser").Single();
		Assert.Equal(PlayerSpawner.TeamId, dispenser.GetComponent<NetworkAgent>().TeamId);
		CharacterStats target = Actors("TrainingTarget")[0];
		target.transform.position = dispenser.transform.position + new Vector3(2f, 0f, 0f);
		target.TakeDamage(Bullet.DamageType.Ballistic, 10f, 1f, target.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Player.transform.position = dispenser.transform.position + new Vector3(-2f, 0f, 0f);
		CharacterStats stats = Player.GetComponent<CharacterStats>();
		stats.TakeDamage(Bullet.DamageType.Ballistic, 100f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		float health = stats.currentHealth, targetHealth = target.currentHealth;
		// In 1.1 s the player must regain at least 10 while the training target stays as it was.
		Run("wait 1.1");
		Assert.True(stats.currentHealth >= health + 10f);
		Assert.Equal(targetHealth, target.currentHealth);
		// Fifteen seconds later the dispenser must have gone.
		Run("wait 15");
		Assert.Empty(Actors("Dispenser"));
	}

	[Fact]
	public void Drones_TakeTheirFormationSlotsSwitchModeAndTheHackerTurnsEnemies()
	{
		StartMission(3);
		Run("press DroneButton");
		Run("wait 3");
		Transform drone = Actors("Drone0")[0].transform;
		DroneFormationHelper formation = Player.GetComponent<ComponentFinder>().droneFormationHelper;
		Transform slot = formation.transform.GetChild(0);
		// Only x and z are compared, so a drone flying above its slot still passes when it is
		// within 1 unit.
		Assert.True(Vector3.Distance(new Vector3(drone.position.x, 0f, drone.position.z), new Vector3(slot.position.x, 0f, slot.position.z)) < 1f);
		Transform other = new GameObject("OtherDrone").transform;
		// The first drone holds slot 0, so a new transform is handed slot 1, while the drone
		// asking again keeps slot 0.
		Assert.Equal(formation.transform.GetChild(1), formation.getFormationPosition(other));
		Assert.Equal(slot, formation.getFormationPosition(drone));
		Run("press DroneModeButton");
		// Leaving defence mode is checked both on the static flag and on the drone's own Ai.
		Assert.False(DroneModeControl.DefenceMode);
		Assert.False(drone.GetComponent<Ai>().Protector);
		// Taken off and put back, the drone still banks as it moves.
		drone.gameObject.SetActive(false);
		drone.gameObject.SetActive(true);
		Transform hull = drone.GetComponent<ComponentFinder>().body;
		Quaternion level = hull.localRotation;
		// A 5-unit sideways jump gives the drone a move to bank into; the body's local rotation
		// must then differ from its level value.
		drone.position += drone.right * 5f;
		Run("wait 1");
		Assert.NotEqual(level, hull.localRotation);

		PlayerPrefs.SetInt("enableAutoFire", 0);
		PlayerPrefs.SetInt(ArmoryManager.supportPrefsKey, 1);
		StartMission(3);
		Run("press DroneButton");
		CharacterStats enemy = SpawnEnemy(Player.transform.position + new Vector3(0f, 0f, 15f), "EnemyT3");
		// Polls every 0.5 s, for at most 10 s, until the enemy is hacked.
		for (int i = 0; i < 20 && !enemy.GetComponent<NetworkAgent>().Hacked; i++) Run("wait 0.5");
		Assert.True(enemy.GetComponent<NetworkAgent>().Hacked);
		Run("wait 30");
		// After 30 s, no hacker drone remains.
		Assert.Empty(Actors("Drone1"));
	}

	[Fact]
	public void OrbitalSupport_ReadyAfterItsCooldownCallsAStrikeWhereThePlayerAimsFromAVehicleToo()
	{
		StartMission(0);
		Run("press ClassAbilityButton");
		Run("wait 1");
		// The player is placed 2 units from the vehicle so VehicleButton can board it before
		// orbital support is opened.
		Player.transform.position = Actors("Vehicle0")[0].transform.position + new Vector3(2f, 0f, 0f);
		Run("wait 0.2");
		Run("press VehicleButton");
		Run("press OrbitalSupportButton");
		// The air strike is refused before the 60 s wait, which shows the support is not ready
		// until its cooldown ends.
		Refused("press AirStrikeButton");
		Run("wait 60");
		Run("press OrbitalSupportButton");
		Run("press ArtStrikeButton");
		Assert.NotEmpty(Object.FindObjectsOfType<BulletArtStrike>());
		Assert.True(Find<UIScreenGame>().ScreenActivated);
		// The first shell falls from 0.5 s and blows up where it lands, not at its 3 s timer.
		Run("wait 1.5");
		// At 1.5 s, an explosion exists before any 3 s timer could fire.
		Assert.NotEmpty(Object.FindObjectsOfType<NuclearExplosionEffect>());
		Run("press OrbitalSupportButton");
		// Just after a strike is called, opening support again does not let an air strike through.
		Refused("press AirStrikeButton");
	}
}
