/*
 * Integration tests that launch a mission from the menu the way a player does, then drive it with
 * typed commands and check the game's state. Each test calls StartMission, which reboots the
 * program on fresh PlayerPrefs, presses PlayButton, a LevelButton and StartMissionButton, then
 * waits 3 seconds. "wait" commands advance game time, and "touch", "release", "press", "key" and
 * "set" act on named controls. Game state lives in statics such as PlayerSpawner, ScoreManager and
 * PlayerPrefs, and tests run one at a time. Any PlayerPrefs a test needs are set before
 * StartMission so the booted game reads them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using Xunit;

public class BattleTests : GameTest
{
	[Fact]
	public void M10_B1_LaunchedMissionStartsWithDirectorBasesPlayerAndHud()
	{
		// StartMission(0) ends with a 3 second wait, so the scene load and the first spawns are
		// done before these checks run.
		StartMission(0);
		Assert.Equal("game_level0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(PhotonNetwork.offlineMode && PhotonNetwork.inRoom);
		Assert.Equal(PlayerSpawner.GameMode.CoopAssault, PlayerSpawner.MyGameMode);
		Assert.NotNull(Object.FindObjectOfType<DirectorAssault>());
		// Actors matches on the "(Clone)" name, so Single means exactly one instantiated copy of
		// each base prefab.
		Assert.Single(Actors("AllyBase"));
		Assert.Single(Actors("EnemyBase"));
		Assert.Equal("Mech0(Clone)", Player.name);
		Assert.True(Find<UIScreenGame>().ScreenActivated);
		// B7 expects exactly 100 after one kill, which rests on the score starting at this zero.
		Assert.Equal(0, ScoreManager.GetScore());
	}

	[Fact]
	public void B2_EnemyWavesSpawnMoveAndFire()
	{
		StartMission(0);
		// Four seconds gives the first wave time to appear; First throws if no EnemyT1 with TeamId
		// -777 exists yet.
		Run("wait 4");
		CharacterStats enemy = Actors("EnemyT1").First(e => e.GetComponent<NetworkAgent>().TeamId == -777);
		Vector3 start = enemy.transform.position;
		Run("wait 2");
		// The enemy must cover more than 3 units in 2 seconds, an average above 1.5 units per
		// second.
		Assert.True(Vector3.Distance(start, enemy.transform.position) > 3f);
		// Its two barrels turn to its aim point.
		GunsTargetingSystem barrels = enemy.GetComponentInChildren<GunsTargetingSystem>();
		Assert.True(Vector3.Angle(barrels.gun1.forward, barrels.localTarget.position - barrels.gun1.position) < 1f);
		// gun1 points within 1 degree of the aim point, yet the two barrels differ by more than 1
		// degree, so each barrel aims from its own position rather than both sharing one
		// direction.
		Assert.True(Vector3.Angle(barrels.gun1.forward, barrels.gun2.forward) > 1f);

		// The enemies' fire reaches the player's side, and no two actors close in on one spot.
		CharacterStats[] allies = Object.FindObjectsOfType<CharacterStats>().Where(c => c.GetComponent<NetworkAgent>().TeamId != -777).ToArray();
		// The hurt flag is OR-ed over the 13 samples, so a hit seen in any one second passes the
		// final check.
		bool hurt = false;
		for (int i = 0; i < 13; i++)
		{
			Run("wait 1");
			// "a &&" uses Unity's object-to-bool conversion, so allies destroyed in the meantime
			// are skipped instead of throwing.
			hurt |= allies.Any(a => a && a.currentHealth < a.maxHealth);
			// The agents are queried again each second because wave actors appear and die while
			// the loop runs.
			NavMeshAgent[] agents = Object.FindObjectsOfType<NavMeshAgent>().Where(a => a.isActiveAndEnabled).ToArray();
			foreach (NavMeshAgent a in agents)
				foreach (NavMeshAgent b in agents.Where(b => b != a))
				{
					Vector3 apart = a.transform.position - b.transform.position;
					// Height is zeroed so only ground-plane spacing counts. For two agents of
					// radius 0.5, the centres must stay more than 0.99 apart. Each pair is checked
					// in both orders.
					apart.y = 0f;
					Assert.True(apart.magnitude > a.radius + b.radius - 0.01f);
				}
		}
		Assert.True(hurt);
	}

	[Fact]
	public void B3_PlayerMovesAimsFiresAndChangesWeapons()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		// Mission 3 is the training mission, as B9 asserts.
		StartMission(3);
		Vector3 start = Player.transform.position;
		// A drag of 50 upward on the joystick moves the mech along +z, so after 1 second it has
		// gone more than 3 units forward.
		Run("touch Joystick 0 50");
		Run("wait 1");
		Assert.True(Player.GetComponent<Animator>().speed > 0f);
		Run("release Joystick");
		Assert.True(Player.transform.position.z - start.z > 3f);
		// Releasing the joystick drops the "v" axis straight back to zero.
		Assert.Equal(0f, UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("v"));

		// A 240 drag to the right on the look pad turns the platform so that forward.x > 0.95,
		// which is within about 18 degrees of +x.
		Run("touch TouchPadLook 240 0");
		Run("wait 0.1");
		Assert.True(Player.GetComponent<ComponentFinder>().weaponPlatformHorizontal.forward.x > 0.95f);
		// With auto fire off, touching the look pad fires. Shooting clears within 0.2 seconds of
		// the release.
		Assert.True(Player.GetComponent<NetworkAgent>().Shooting);
		Run("release TouchPadLook");
		Run("wait 0.2");
		Assert.False(Player.GetComponent<NetworkAgent>().Shooting);

		WeaponManager weapons = Player.GetComponent<WeaponManager>();
		Run("press WeaponButton2");
		// ActiveWeaponNum changes at once on the press, but CanShoot only turns true after the 1.2
		// second wait.
		Assert.Equal(weapons.secondaryWeaponNum, weapons.ActiveWeaponNum);
		Run("wait 1.2");
		Assert.True(weapons.CanShoot());
		// A swipe of +200 on the weapon pad selects the special weapon, and -200 at 89 goes back
		// to the secondary.
		Run("touch WeaponSwipeManager 200 0");
		Run("release WeaponSwipeManager");
		Run("wait 1.2");
		Assert.Equal(weapons.specialWeaponNum, weapons.ActiveWeaponNum);
		Assert.Equal("Weapon30", Find<WeaponSwipeManager>().weaponImage.sprite.name);
		Run("touch WeaponSwipeManager -200 0");
		Run("release WeaponSwipeManager");
		Run("wait 1.2");
		Assert.Equal(weapons.secondaryWeaponNum, weapons.ActiveWeaponNum);

		Run("press ZoomButton");
		Run("wait 1");
		Assert.True(Player.GetComponent<ComponentFinder>().cameraPositionController.ConrolZoomed);

		// Turning where it stands, the body follows the platform.
		Run("touch TouchPadLook -240 0");
		Run("wait 0.3");
		Run("release TouchPadLook");
		// The precision argument 1 compares the body's yaw with the platform's yaw rounded to one
		// decimal place.
		Assert.Equal(Player.GetComponent<ComponentFinder>().weaponPlatformVertical.eulerAngles.y, Player.GetComponentInChildren<HumanoidAnimationControl>().transform.eulerAngles.y, 1);
	}

	[Fact]
	public void Joystick_KeepsToItsRingLetsGoWhenHiddenAndFollowsTheSettingWhenBack()
	{
		StartMission(3);
		GameObject joystick = Find<JoystickAdvanced>().gameObject;
		// The drag of 5000 is far past the ring, yet the axis reads 1 to three decimals, because
		// the stick is clamped to its ring.
		Run("touch Joystick 0 5000");
		Run("wait 0.1");
		Assert.Equal(1f, UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("v"), 3);
		// Hiding the joystick mid-touch must zero the axis and clear the static touched flag, or
		// the mech would keep moving with no finger down.
		joystick.SetActive(false);
		Assert.Equal(0f, UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("v"));
		Assert.False(JoystickAdvanced.touched);
		joystick.SetActive(true);
		Run("release Joystick");

		GameObject ring = Find<JoystickAdvanced>().joystickBorderTransform.gameObject;
		// Escape opens the pause screen so SettingsButton can be reached; the second Escape at 123
		// returns to the game.
		Run("key Escape");
		Run("press SettingsButton");
		Run("set StaticJoystick true");
		Run("key Escape");
		Assert.True(ring.activeSelf);
		// The ring must stay shown after a disable and enable cycle, with the static setting on.
		joystick.SetActive(false);
		joystick.SetActive(true);
		Assert.True(ring.activeSelf);
	}

	[Fact]
	public void B4_BulletDamageGoesByTypeAndArmourAndAppliesEffects()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		// The grenade choice is set before boot, so the GrenadeThrowButton press at 158 throws the
		// fire grenade.
		PlayerPrefs.SetInt(ArmoryManager.grenadePrefsKey, 1);
		StartMission(0);
		CharacterStats enemy = SpawnEnemy(Player.transform.position + new Vector3(0f, 0f, 10f));
		// A shot can reach it in the frame it arrives, before its Start.
		Assert.True(enemy.GetComponent<DamageReciever>().RecieveDamage(Bullet.DamageType.Ballistic, 10f, Vector3.zero, Vector3.zero, 0f, 0f, PlayerSpawner.TeamId, PlayerSpawner.PlayerId));
		Run("wait 0.1");
		// With the explosive coefficient at 0.5, the 20 explosive damage costs only 10 health.
		enemy.damageCoeffExplosive = 0.5f;
		enemy.TakeDamage(Bullet.DamageType.Explosive, 20f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Assert.Equal(40f, enemy.currentHealth);

		// The direct 10 takes health to 30. The extra arguments 0.4 and 2 set the burn, which
		// takes health below 30 within the next 3 seconds.
		enemy.TakeDamage(Bullet.DamageType.Fire, 10f, 1f, enemy.transform.position, Vector3.zero, 0.4f, 2f, PlayerSpawner.PlayerId);
		Assert.Equal(30f, enemy.currentHealth);
		Run("wait 3");
		Assert.True(enemy.currentHealth < 30f);

		// A shot of the player's weapon reaches the enemy in front through its DamageReciever.
		float before = enemy.currentHealth;
		Player.GetComponent<ComponentFinder>().weaponPlatformVertical.LookAt(enemy.transform.position);
		// The rotation is computed from the gun's own position rather than the player's, so the
		// shot heads straight at the enemy 10 units ahead; 0.1 seconds is enough for it to land.
		Player.GetComponentInChildren<ShooterBullet>().Shoot(Quaternion.LookRotation(enemy.transform.position - Player.GetComponentInChildren<ShooterBullet>().transform.position), Vector3.zero, -1);
		Run("wait 0.1");
		Assert.True(enemy.currentHealth < before);

		// The fire grenade's blast sets the enemy burning for a time.
		CharacterStats tough = SpawnEnemy(Player.transform.position + new Vector3(1f, 0f, 10f), "EnemyT3");
		Run("press GrenadeThrowButton");
		Run("wait 5.5");
		Assert.Contains(tough.GetComponentsInChildren<HitEffect>(), e => e.name == "FireEffect(Clone)");

		// A frozen actor taken off and put back has its speed again, and freezes anew.
		NavMeshAgent agent = tough.GetComponentInChildren<NavMeshAgent>();
		// The base speed is taken before any frost is applied, so the restore checks can compare
		// against it.
		float speed = agent.speed;
		SpecialBulletEffectApplyer effects = tough.GetComponent<SpecialBulletEffectApplyer>();
		// Frost at 0.5 halves the speed, for example 8 to 4.
		effects.ApplyEffect(Bullet.DamageType.Frost, 0.5f, 1f, PlayerSpawner.PlayerId);
		Assert.Equal(speed / 2f, agent.speed);
		tough.gameObject.SetActive(false);
		tough.gameObject.SetActive(true);
		// A disable and enable cycle must restore the full speed; at 172 the next freeze must
		// halve it again rather than being ignored.
		Assert.Equal(speed, agent.speed);
		effects.ApplyEffect(Bullet.DamageType.Frost, 0.5f, 1f, PlayerSpawner.PlayerId);
		Assert.Equal(speed / 2f, agent.speed);
		Run("wait 1.5");
		// After 1.5 seconds, longer than the frost's 1 second, the speed is back.
		Assert.Equal(speed, agent.speed);

		// A second heal, after the first one's effect is gone, shows its effect again.
		effects = Player.GetComponent<SpecialBulletEffectApplyer>();
		effects.ApplyEffect(Bullet.DamageType.Healing, 10f, 0.5f, PlayerSpawner.PlayerId);
		Run("wait 1");
		// The second heal comes 1 second after the first, after the first's 0.5 second effect has
		// run out.
		effects.ApplyEffect(Bullet.DamageType.Healing, 10f, 0.5f, PlayerSpawner.PlayerId);
		Assert.Contains(Player.GetComponentsInChildren<HitEffect>(), e => e.name == "HealingEffect(Clone)");

		// A frost monster's guns fire frost.
		tough.GetComponent<NetworkAgent>().SetCharacter(-777, -777, 2);
		// The true argument includes inactive guns, so every gun on the actor is checked, not only
		// those currently shown.
		Assert.All(tough.GetComponentsInChildren<ShooterBullet>(true), gun => Assert.Equal("BulletFastFrost", gun.bulletPrefab.name));

		// Friendly fire does nothing.
		CharacterStats allyBase = Actors("AllyBase")[0];
		float baseHealth = allyBase.currentHealth;
		// The attacker team passed here is 0, where the hit at 138 passed PlayerSpawner.TeamId.
		Assert.False(allyBase.GetComponent<DamageReciever>().RecieveDamage(Bullet.DamageType.Ballistic, 50f, Vector3.zero, Vector3.zero, 0f, 0f, 0, PlayerSpawner.PlayerId));
		Assert.Equal(baseHealth, allyBase.currentHealth);
	}

	[Fact]
	public void B5_ReloadGrenadeDroneAndAbilityCooldown()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		StartMission(3);
		// These are the charges shown at the start: 3 grenades, 2 drones, 1 ultimate and 2 class
		// abilities. TextOf finds each Text by its "Button/Text" path.
		Assert.Equal(new[] { "3", "2", "1", "2" }, new[] { "GrenadeThrowButton", "DroneButton", "UltimateButton", "ClassAbilityButton" }.Select(b => TextOf(b + "/Text")));
		WeaponManager weapons = Player.GetComponent<WeaponManager>();
		// A half-second touch on the look pad fires some shots, so the magazine is no longer full
		// and a reload is allowed.
		Run("touch TouchPadLook 0 0");
		Run("wait 0.5");
		Run("release TouchPadLook");
		Assert.True(weapons.ReadyToReload());
		// A tap without a swipe on the weapon pad starts the reload. Shooting is blocked until it
		// ends, then the ammo text reads "30/".
		Run("touch WeaponSwipeManager 0 0");
		Run("release WeaponSwipeManager");
		Assert.False(weapons.CanShoot());
		Run("wait 1.2");
		Assert.Equal("30/", Find<WeaponSwipeManager>().ammoText.text.Substring(0, 3));

		int actions = 0;
		ButtonsListener.playerAction count = (action, interrupt, time, fireTime) => actions++;
		// The listener is attached only around the one press and removed at once, because
		// OnPlayerAction is static and would otherwise reach later tests. Exactly 1 action must
		// fire per press.
		ButtonsListener.OnPlayerAction += count;
		Run("press GrenadeThrowButton");
		ButtonsListener.OnPlayerAction -= count;
		Assert.Equal(1, actions);
		Run("wait 1");
		Assert.NotEmpty(Object.FindObjectsOfType<BulletSlowNetworked>());
		// The grenade count drops from 3 to 2 after the throw.
		Assert.Equal("2", TextOf("GrenadeThrowButton/Text"));
		Run("press DroneButton");
		Run("wait 1");
		Assert.Single(Actors("Drone0"));
		Assert.Equal(PlayerSpawner.PlayerId, Actors("Drone0")[0].GetComponent<NetworkAgent>().PlayerId);
		// A second drone press while a drone is alive adds no second drone.
		Run("press DroneButton");
		Assert.Single(Actors("Drone0"));

		AbilitiesManager abilities = Player.GetComponent<AbilitiesManager>();
		Assert.False(abilities.ReadyToFire(ActionsController.ActionType.Ultimate));
		// The ultimate starts on cooldown and is ready 20 seconds into the mission.
		Run("wait 20");
		Assert.True(abilities.ReadyToFire(ActionsController.ActionType.Ultimate));
		Run("press UltimateButton");
		Run("wait 0.3");
		// The strike comes down on the ground where the player aims.
		Vector3 aim = Find<AbilityAimingEffect>().HitPositionAim;
		// The enemy is placed at the aim's x and z with y set to 0, so the strike landing on the
		// aim point is what hurts it.
		CharacterStats struck = SpawnEnemy(new Vector3(aim.x, 0f, aim.z), "EnemyT3");
		Run("wait 0.9");
		Assert.NotEmpty(Object.FindObjectsOfType<BulletAirStrike>());
		Assert.False(abilities.ReadyToFire(ActionsController.ActionType.Ultimate));
		Run("wait 2");
		Assert.True(struck.currentHealth < struck.maxHealth);
		Run("press ClassAbilityButton");
		Run("wait 1");
		// The class ability spawns a vehicle and leaves the drone count at one.
		Assert.Single(Actors("Vehicle0"));
		Assert.Single(Actors("Drone0"));

		CharacterStats drone = Actors("Drone0")[0];
		// 10000 damage is far beyond the drone's health. After 0.1 seconds the drone is gone and a
		// DeadBodyLifetime is left in its place.
		drone.TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, drone.transform.position, Vector3.zero, 0f, 0f, -777);
		Run("wait 0.1");
		Assert.Empty(Actors("Drone0"));
		Assert.NotEmpty(Object.FindObjectsOfType<DeadBodyLifetime>());
	}

	[Fact]
	public void B6_PlayerDiesRespawnsAndRunsOutOfRespawns()
	{
		StartMission(0);
		CharacterStats stats = Player.GetComponent<CharacterStats>();
		stats.TakeDamage(Bullet.DamageType.Ballistic, 50f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		// Health drops by exactly the 50 damage, and the health slider falls below 1.
		Assert.Equal(stats.maxHealth - 50f, stats.currentHealth);
		Assert.True(Find<HealthSlider>("PlayerHealthSlider").GetComponentInChildren<Slider>().value < 1f);
		Run("wait 2");
		Assert.True(stats.currentHealth > stats.maxHealth - 50f);

		stats.TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		Run("wait 1.5");
		// This is Unity's null check, true once the destroyed player object is gone.
		Assert.True(Player == null);
		Assert.True(Find<UIScreenRespawn>().ScreenActivated);
		Assert.Equal("[4]", TextOf("RespawnsLeft"));
		Run("key Escape");
		Run("wait 0.5");
		Assert.True(Find<UIScreenRespawn>().ScreenActivated);
		// Refused expects an ArgumentException, because the respawn button can't be reached until
		// its 6 second delay has passed.
		Refused("press RespawnButton");
		Run("wait 6");
		Run("press RespawnButton");
		Assert.True(Player != null);
		Assert.Equal(Player.GetComponent<CharacterStats>().maxHealth, Player.GetComponent<CharacterStats>().currentHealth);

		// Trace: "[4]" is shown at the first death. The respawn at 274 and the respawns in
		// iterations 1 to 3 use those four. The death in iteration 3 then leaves none, and the
		// game ends lost.
		for (int i = 0; i < 4; i++)
		{
			if (Player == null)
			{
				Run("wait 6");
				Run("press RespawnButton");
			}
			Player.GetComponent<CharacterStats>().TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, Vector3.zero, Vector3.zero, 0f, 0f, -777);
			Run("wait 1.5");
		}
		Assert.True(Find<GameManager>().GameIsOver);
		Assert.False(Find<GameManager>().Win);

		Run("wait 1");
		// After restart, a fresh mech spawns and the game is no longer over.
		Run("press RestartButton");
		Run("wait 3");
		Assert.False(Find<GameManager>().GameIsOver);
		Assert.Equal("Mech0(Clone)", Player.name);
	}

	[Fact]
	public void B7_KillGivesDeathEffectScoreFragAndEnergy()
	{
		StartMission(0);
		int energy = 0;
		NetworkAgent.KillEnergyRewardEvent handler = e => energy += e;
		// The handler is attached to the static event and removed at 309, before any assert can
		// fail.
		NetworkAgent.OnSendKillEnergyReward += handler;
		CharacterStats enemy = SpawnEnemy(new Vector3(0f, 0f, 0f));
		Run("wait 0.1");
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 1000f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("wait 0.1");
		NetworkAgent.OnSendKillEnergyReward -= handler;
		// Unity's bool conversion makes the destroyed enemy read false.
		Assert.False(enemy);
		Assert.NotEmpty(Object.FindObjectsOfType<DeadBodyLifetime>());
		Assert.Equal(100, ScoreManager.GetScore());
		Assert.Equal("100", TextOf("MainScoreText"));
		// One kill gives 100 score on the main text, one frag and 100 energy.
		Assert.Equal(1, PlayerSpawner.myScoreCounter.kills);
		Assert.Equal(100, energy);
	}

	[Fact]
	public void B8_DestroyingTheEnemyBaseWinsSavesRatingAndRewards()
	{
		StartMission(0);
		CharacterStats enemyBase = Actors("EnemyBase")[0];
		enemyBase.TakeDamage(Bullet.DamageType.Ballistic, 100000f, 1f, enemyBase.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("wait 1");
		Assert.True(Find<UIScreenGameOver>().ScreenActivated);
		Assert.True(Find<GameManager>().Win);
		Assert.True(Find<UIScreenGameOver>().winnerPanel.activeSelf);
		// m0 records a rating of 1 for mission 0, and the reward is 5 currency.
		Assert.Equal(1, PlayerPrefs.GetInt("m0"));
		Assert.Equal(5, CurrencyExpManager.GetCurrencyCount());

		Run("press ExitButton");
		Run("wait 2");
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Run("press PlayButton");
		// The mission 0 win makes LevelButton1 available on the map.
		Assert.True(Find<LevelButton>("LevelButton1").available);
	}

	[Fact]
	public void B9_TrainingSpawnsTargetsCountsDownAndRatesTheScore()
	{
		StartMission(3);
		Assert.Equal(PlayerSpawner.GameMode.Training, PlayerSpawner.MyGameMode);
		Assert.Equal(4, Actors("TrainingTarget").Length);
		// Four targets are up at the start, and the timer starts at "0:5".
		Assert.StartsWith("0:5", TextOf("TimerText"));
		// The player shoots down each target as it shows, until the score is past the 500 to win.
		for (int second = 0; second < 50 && ScoreManager.GetScore() < 800; second++)
		{
			foreach (CharacterStats target in Actors("TrainingTarget"))
				target.TakeDamage(Bullet.DamageType.Ballistic, 1000f, 1f, target.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
			Run("wait 1");
		}
		Assert.True(ScoreManager.GetScore() >= 800);
		Assert.False(Find<GameManager>().GameIsOver);
		// Waiting 61 seconds runs the training timer out, and only then is the game over.
		Run("wait 61");
		Assert.True(Find<GameManager>().GameIsOver);
		Assert.True(Find<GameManager>().Win);
		// The rating uses integer division capped at 5. A score of 850 gives 3, and 1100 or more
		// gives 5.
		Assert.Equal(Mathf.Min(5, (ScoreManager.GetScore() - 500) / 100), PlayerPrefs.GetInt("m3"));
		Assert.True(PlayerPrefs.GetInt("m3") >= 3);
		Assert.Empty(Actors("TrainingTarget"));
	}

	[Fact]
	public void B10_BonusesGiveTheirEffect()
	{
		StartMission(0);
		CharacterStats stats = Player.GetComponent<CharacterStats>();
		// The 100 damage leaves room for the heal to show.
		stats.TakeDamage(Bullet.DamageType.Ballistic, 100f, 1f, Vector3.zero, Vector3.zero, 0f, 0f, -777);
		float health = stats.currentHealth;
		// The bonus is placed 1 unit up and 1 ahead of the player, so it is picked up within a
		// second.
		PhotonNetwork.InstantiateSceneObject("Bonus_health", Player.transform.position + new Vector3(0f, 1f, 1f), Quaternion.identity, 0, null);
		Run("wait 1");
		// The heal gives at least a fifth of max health; with a max of 500 that is +100. The bonus
		// is then consumed.
		Assert.True(stats.currentHealth >= health + stats.maxHealth / 5);
		Assert.Empty(Object.FindObjectsOfType<Bonus>());

		PhotonNetwork.InstantiateSceneObject("Bonus_currency", Player.transform.position + new Vector3(0f, 1f, 1f), Quaternion.identity, 0, null);
		Run("wait 1");
		// The prefs are fresh, so the currency bonus leaves exactly 1.
		Assert.Equal(1, CurrencyExpManager.GetCurrencyCount());
	}

	[Fact]
	public void B11_PlayerEntersAndLeavesAVehicle()
	{
		StartMission(0);
		Run("press ClassAbilityButton");
		Run("wait 1");
		GameObject vehicle = Actors("Vehicle0")[0].gameObject;
		Assert.False(vehicle.GetComponent<PlayerController>().enabled);
		// The mech is damaged before entering, so 404 can check that this health comes back with
		// it.
		Player.GetComponent<CharacterStats>().TakeDamage(Bullet.DamageType.Ballistic, 50f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		// The mech is moved 2 units beside the vehicle so the enter press takes effect.
		Player.transform.position = vehicle.transform.position + new Vector3(2f, 0f, 0f);
		Run("wait 0.2");
		Run("press VehicleButton");
		// Entering makes the vehicle the active player and removes the mech.
		Assert.Equal(vehicle, Player);
		Assert.True(vehicle.GetComponent<PlayerController>().enabled);
		Assert.Empty(Actors("Mech0"));
		Run("wait 0.5");
		Run("press VehicleButton");
		Run("wait 0.5");
		Assert.Equal("Mech0(Clone)", Player.name);
		Assert.False(vehicle.GetComponent<PlayerController>().enabled);
		// Leaving recreates the mech within 5 units of the vehicle and takes control away from the
		// vehicle.
		Assert.True(Vector3.Distance(vehicle.transform.position, Player.transform.position) < 5f);

		// The mech comes back with the health it had, and takes damage on from there.
		CharacterStats stats = Player.GetComponent<CharacterStats>();
		float health = stats.currentHealth;
		Assert.True(health < stats.maxHealth);
		stats.TakeDamage(Bullet.DamageType.Ballistic, 10f, 1f, Player.transform.position, Vector3.zero, 0f, 0f, -777);
		Assert.Equal(health - 10f, stats.currentHealth);
		Run("wait 3");
		// Three seconds later the same scene is still loaded.
		Assert.Equal("game_level0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void B12_EscapePausesAndSettingsOpenAndApply()
	{
		// Low quality, set before boot, disables the weather and shows only the low water. Active
		// relies on GameObject.Find, which returns only active objects.
		PlayerPrefs.SetInt("graphicsQuality", 0);
		StartMission(0);
		Assert.False(Find<WeatherManager>().enabled);
		Assert.True(Active("WaterLow"));
		Assert.False(Active("WaterHigh"));
		Run("key Escape");
		Assert.True(Find<UIScreenPause>().ScreenActivated);
		Assert.Equal("PAUSE", TextOf("PauseText"));
		// Pause sets timeScale to 0, and leaving settings resets it to 1 at 427.
		Assert.Equal(0f, Time.timeScale);
		Run("press SettingsButton");
		Assert.True(Find<GameManager>().settingsScreen.ScreenActivated);
		Run("key Escape");
		// Escape from the settings screen goes straight back to the game screen, not to pause.
		Assert.True(Find<UIScreenGame>().ScreenActivated);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void B13_CameraFollowsAndShakesAndRadarShowsEnemies()
	{
		PlayerPrefs.SetInt("enableAutoFire", 0);
		StartMission(0);
		Transform cameraPosition = Player.GetComponent<ComponentFinder>().cameraPositionController.transform;
		Transform camera = Find<GameCamera>().transform;
		// At rest the camera sits on the controller's position, within 0.01.
		Assert.True(Vector3.Distance(camera.position, cameraPosition.position) < 0.01f);
		Prefabs.Get("ExplosionEffect").Spawn(Player.transform.position);
		Run("wait 0.05");
		// An explosion at the player moves the camera off that position within 0.05 seconds.
		Assert.True(Vector3.Distance(camera.position, cameraPosition.position) > 0.01f);
		CharacterStats enemy = SpawnEnemy(Player.transform.position + new Vector3(5f, 0f, 0f));
		Run("wait 1");
		// An enemy 5 units away gives the radar at least one arrow.
		Assert.NotEmpty(Find<Radar>().GetComponentsInChildren<RadarArrow>());

		// The player's zoom lands where the player set it, even with the camera pulled in by a
		// wall meanwhile, and works again after the camera was off mid-move.
		CameraPositionController zoom = Player.GetComponent<ComponentFinder>().cameraPositionController;
		Run("press ZoomButton");
		Run("wait 0.1");
		// SetAutoZoom(1) pulls the camera while the zoom is moving, yet after 1.5 seconds the
		// local z is 4, to two decimals.
		zoom.SetAutoZoom(1f);
		Run("wait 1.5");
		Assert.Equal(4f, zoom.transform.localPosition.z, 2);
		Run("press ZoomButton");
		Run("wait 0.1");
		// The zoom is turned off and on mid-move, and the next press must still reach 4.
		zoom.gameObject.SetActive(false);
		zoom.gameObject.SetActive(true);
		Run("press ZoomButton");
		Run("wait 1.5");
		Assert.Equal(4f, zoom.transform.localPosition.z, 2);

		// The crosshair, off mid-resize, takes the standing player's size again when back.
		DynamicCrosshair crosshair = Find<DynamicCrosshair>();
		Vector2 size = crosshair.crossHair.sizeDelta;
		// The crosshair is resized by a constant of 3 and turned off and on mid-resize. After 1.5
		// seconds it must be within 0.5 of its standing size.
		crosshair.ChangeSizeConstant(3f);
		Run("wait 0.1");
		crosshair.gameObject.SetActive(false);
		crosshair.gameObject.SetActive(true);
		Run("wait 1.5");
		Assert.True((size - crosshair.crossHair.sizeDelta).magnitude < 0.5f);

		// An enemy's bar shows with its name on a hit and fades; made an ally player's, it stays,
		// and made an enemy's again it fades after the next hit.
		enemy = SpawnEnemy(Player.transform.position + new Vector3(0f, 0f, 150f));
		// Disabling the Ai keeps this enemy, 150 units away, where it was spawned while its bar is
		// watched.
		enemy.GetComponent<Ai>().enabled = false;
		Run("wait 0.1");
		// This enemy's HealthSlider is a HealthSliderHover, which the cast needs.
		HealthSliderHover bar = (HealthSliderHover)enemy.HealthSlider;
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 10f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("wait 0.5");
		// Half a second after the hit, the bar and its name show; two seconds later the bar has
		// faded.
		Assert.True(bar.gameObject.activeSelf && bar.nameText.gameObject.activeSelf);
		Run("wait 2");
		Assert.False(bar.gameObject.activeSelf);
		bar.UpdateProps(true, true, false);
		Run("wait 3");
		Assert.True(bar.gameObject.activeSelf);
		bar.UpdateProps(false, false, false);
		enemy.TakeDamage(Bullet.DamageType.Ballistic, 10f, 1f, enemy.transform.position, Vector3.zero, 0f, 0f, PlayerSpawner.PlayerId);
		Run("wait 3");
		Assert.False(bar.gameObject.activeSelf);

		// The weapon pad's error flash runs again after the pad was off mid-flash.
		WeaponSwipeManager pad = Find<WeaponSwipeManager>();
		// The error flash is started and the pad is turned off and on mid-flash. A second flash
		// must show, then hide within 0.5 seconds.
		pad.VisualiseError();
		pad.gameObject.SetActive(false);
		pad.gameObject.SetActive(true);
		pad.VisualiseError();
		Assert.True(pad.errorImage.gameObject.activeSelf);
		Run("wait 0.5");
		Assert.False(pad.errorImage.gameObject.activeSelf);
	}

	[Fact]
	public void B14_WeatherChangesLightAndMusicSwitchesMode()
	{
		StartMission(0);
		Light sun = Find<Light>("Sun");
		float lowest = sun.intensity;
		// The loop runs only while the lowest intensity seen is exactly 1, so it ends at the first
		// dip, or after 40 seconds.
		for (int i = 0; i < 40 && lowest == 1f; i++)
		{
			Run("wait 1");
			lowest = Mathf.Min(lowest, sun.intensity);
		}
		Assert.True(lowest < 1f);
		// SwitchMusicMode is static. Seven seconds later the intense track is on and the regular
		// track is off.
		MusicManager.SwitchMusicMode(true);
		Run("wait 7");
		MusicManager music = Find<MusicManager>();
		Assert.True(music.intenceMusic.enabled);
		Assert.False(music.regularMusic.enabled);

		// Weather turned off in the settings after a rain and on again rains as before.
		WeatherManager weather = Find<WeatherManager>();
		ParticleSystem rain = weather.weatherEffect.GetComponentInChildren<ParticleSystem>(true);
		// The rain rate is recorded first, then the test waits, up to 100 seconds in 0.5 steps,
		// until the rain's emission reaches 0.
		float rate = rain.emission.rateOverTime.constant;
		for (int i = 0; i < 200 && rain.emission.rateOverTime.constant != 0f; i++) Run("wait 0.5");
		Run("key Escape");
		Run("press SettingsButton");
		// Minimum then maximum quality turns the weather off and back on. Once the effect is
		// active again, the rain rate must match the rate recorded at 522.
		Run("set GraphicsDropdown MINIMUM");
		Run("set GraphicsDropdown MAXIMUM");
		Run("key Escape");
		for (int i = 0; i < 200 && !weather.weatherEffect.activeSelf; i++) Run("wait 0.5");
		Assert.Equal(rate, rain.emission.rateOverTime.constant);

		// A base's beacon taken off mid-blink blinks on when put back.
		LightBlink beacon = Find<LightBlink>();
		Light beaconLight = beacon.GetComponent<Light>();
		// The test waits up to 5 seconds for the beacon to go dark, then 0.5 more seconds, before
		// the disable and enable cycle.
		for (int i = 0; i < 100 && beaconLight.intensity != 0f; i++) Run("wait 0.05");
		Run("wait 0.5");
		beacon.gameObject.SetActive(false);
		beacon.gameObject.SetActive(true);
		Run("wait 1.2");
		Assert.Equal(1f, beaconLight.intensity);

		// A storm stopped mid-flash leaves the light calm.
		PlayerPrefs.SetInt("m0", 1);
		StartMission(1);
		WeatherManagerStorm storm = Find<WeatherManagerStorm>();
		sun = Find<Light>("Sun");
		// The test waits up to 20 seconds, in 0.02 steps, for a flash to reach 1.5. Disabling the
		// storm must reset the sun to 1 at once.
		for (int i = 0; i < 1000 && sun.intensity < 1.5f; i++) Run("wait 0.02");
		Assert.True(sun.intensity >= 1.5f);
		storm.enabled = false;
		Assert.Equal(1f, sun.intensity);
	}

	[Fact]
	public void B15_TutorialShowsEachPanelOnceAndSavesTheFlag()
	{
		StartMission(0);
		Run("press TutorialButton");
		TutorialUIManager tutorial = Find<TutorialUIManager>();
		Assert.True(tutorial.supportDroneTutorial.activeSelf);
		Assert.Contains("support drone", TextOf("SupportDroneTutorial/SupportDroneTutorialText"));
		// Pressing Ok saves the SupportDroneTutorial flag as 1, hides that panel and shows the
		// special ability panel next.
		Run("press SupportDroneTutorial/OkButton");
		Assert.Equal(1, PlayerPrefs.GetInt("SupportDroneTutorial"));
		Assert.False(tutorial.supportDroneTutorial.activeSelf);
		Assert.True(tutorial.specialAbilityTutorial.activeSelf);
	}
}
