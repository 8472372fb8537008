using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

// The battle's Resources prefabs, by the names the code spawns them: mechs, enemies, bases,
// directors, weapons and bullets, abilities, bonuses, effects and HUD rows.
public static class BattlePrefabs
{
	public static void Register()
	{
		Reg("DirectorDemo", () => Director<Director>("DirectorDemo"));
		Reg("DirectorSurvive", () => Director<Director>("DirectorSurvive"));
		Reg("DirectorDefence", () => Director<Director>("DirectorDefence"));
		Reg("DirectorDeathmatch", () => Director<Director>("DirectorDeathmatch"));
		Reg("DirectorAssault", DirectorAssault);
		Reg("DirectorTraining", DirectorTraining);
		Reg("ScoreCounter", () => { var c = Build.Add<NetworkScoreCounter>("ScoreCounter"); c.gameObject.AddComponent<PhotonView>(); return c.gameObject; });

		for (int i = 0; i < 2; i++) { int id = i; Reg("Mech" + id, () => Mech(id)); }
		for (int i = 0; i < 40; i++) { int id = i; Reg("Weapon" + id, () => Weapon(id)); }
		for (int tier = 1; tier <= 5; tier++) { int t = tier; Reg("EnemyT" + t, () => Enemy("EnemyT" + t, t, false)); }
		Reg("EnemyMedic", () => Enemy("EnemyMedic", 1, true));
		Reg("AllyBase", () => Base<BaseSpawnerAlly>("AllyBase"));
		Reg("EnemyBase", () => Base<BaseSpawnerEnemy>("EnemyBase"));
		Reg("TeamBase", () => Base<BaseSpawnerTeam>("TeamBase"));
		Reg("TrainingTarget", TrainingTarget);
		for (int i = 0; i < 3; i++) { int id = i; Reg("Drone" + id, () => Drone(id)); }
		for (int i = 0; i < 2; i++) { int id = i; Reg("Vehicle" + id, () => Vehicle(id)); }
		for (int i = 0; i < 3; i++) { int id = i; Reg("Grenade" + id, () => Grenade(id)); }
		for (int i = 0; i < 4; i++) { int id = i; Reg("Ability" + id, () => Ability(id)); }

		Reg("BulletFast", () => BulletFast("BulletFast", Bullet.DamageType.Ballistic));
		Reg("BulletRocket", Rocket);
		foreach (string effect in new[] { "HitEffect", "FireEffect", "IceCube", "HealingEffect" }) { string e = effect; Reg(e, () => Build.Add<HitEffect>(e).gameObject); }
		Reg("ExplosionEffect", () => { var e = Build.Add<HitEffect>("ExplosionEffect"); e.cameraShakeForce = 1f; return e.gameObject; });
		Reg("DeadBody", () => DeadBody("DeadBody"));
		Reg("DeadMech", () => DeadBody("DeadMech"));
		foreach (global::Bonus.Bonus_type type in Enum.GetValues(typeof(global::Bonus.Bonus_type))) { var t = type; Reg("Bonus_" + t, () => Bonus(t)); }
		Reg("HealthBar", HealthBar);
		Reg("HealingField", () => { var f = Build.Add<HealingField>("HealingField"); f.healingPower = 20f; f.totalLifetime = 3f; return f.gameObject; });
		Reg("RadarArrow", () => { var a = Build.Add<RadarArrow>("RadarArrow"); a.gameObject.AddComponent<Image>(); return a.gameObject; });
		Reg("KillRow", KillRow);
		Reg("ChatRow", ChatRow);
		Reg("ScoreRow", ScoreRow);
	}

	static void Reg(string name, Func<GameObject> build) { EngineHost.RegisterPrefab(name, build); }

	static GameObject Director<T>(string name) where T : Director
	{
		T director = Build.Add<T>(name);
		director.gameObject.tag = "Director";
		director.gameObject.AddComponent<PhotonView>();
		return director.gameObject;
	}

	static GameObject DirectorAssault()
	{
		GameObject go = Director<DirectorAssault>("DirectorAssault");
		DirectorAssault director = go.GetComponent<DirectorAssault>();
		director.allyBasePrefab = Prefabs.Get("AllyBase");
		director.enemyBasePrefab = Prefabs.Get("EnemyBase");
		director.allyBaseTeamPrefab = Prefabs.Get("TeamBase");
		return go;
	}

	static GameObject DirectorTraining()
	{
		GameObject go = Director<DirectorTraining>("DirectorTraining");
		go.GetComponent<DirectorTraining>().targetPrefab = Prefabs.Get("TrainingTarget");
		return go;
	}

	// An actor: networked identity, health, the platforms ComponentFinder hands out, a collider
	// that takes damage, and a kinematic body for the triggers.
	static GameObject Actor(string name, CharacterStats.ActorType actorType, int actorId, float health, SearchableCharacter.SearchableCharacterType searchType)
	{
		GameObject go = Build.Object(name);
		go.AddComponent<PhotonView>();
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		ComponentFinder finder = go.AddComponent<ComponentFinder>();
		finder.body = Build.Object("Body", go.transform).transform;
		Build.Add<MeshRenderer>("BodyMesh", finder.body);
		finder.battlePlatform = Build.Object("BattlePlatform", go.transform).transform;
		finder.weaponPlatformHorizontal = Build.Object("WeaponPlatformHorizontal", finder.battlePlatform).transform;
		finder.weaponPlatformHorizontal.localPosition = new Vector3(0f, 2f, 0f);
		finder.lookControlHorizontal = finder.weaponPlatformHorizontal;
		finder.weaponPlatformVertical = Build.Object("WeaponPlatformVertical", finder.weaponPlatformHorizontal).transform;
		finder.eyePoint = Build.Object("EyePoint", finder.weaponPlatformVertical).transform;
		finder.factLookAt = Build.Object("FactLookAt", finder.weaponPlatformVertical).transform;
		finder.factLookAt.localPosition = new Vector3(0f, 0f, 50f);
		finder.controlLookAt = Build.Object("ControlLookAt", finder.weaponPlatformVertical).transform;
		finder.healthBarPos = Build.Object("HealthBarPos", go.transform).transform;
		finder.healthBarPos.localPosition = new Vector3(0f, 4f, 0f);
		finder.vehicleExit = Build.Object("VehicleExit", go.transform).transform;
		finder.vehicleExit.localPosition = new Vector3(3f, 0f, 0f);
		finder.forceField = Build.Add<ForceField>("ForceField", go.transform).transform;
		finder.healthField = Build.Object("HealthField", go.transform, false).transform;

		CharacterStats stats = go.AddComponent<CharacterStats>();
		stats.actorType = actorType;
		stats.actorId = actorId;
		stats.maxHealth = health;
		stats.currentHealth = health;
		stats.searchableCharacterType = searchType;
		stats.deadBodyPrefab = Prefabs.Get("DeadBody");
		stats.healthBarPrefab = Prefabs.Get("HealthBar");
		go.AddComponent<DamageReciever>();
		go.AddComponent<NetworkAgent>();
		SpecialBulletEffectApplyer effects = go.AddComponent<SpecialBulletEffectApplyer>();
		effects.fireEffectPrefab = Prefabs.Get("FireEffect");
		effects.iceCubePrefab = Prefabs.Get("IceCube");
		effects.healingEffectPrefab = Prefabs.Get("HealingEffect");
		go.AddComponent<WeaponManager>();
		return go;
	}

	// Drives the actor when no player does, with its NavMeshAgent (a flyer's on a child it hovers
	// above).
	static Ai AddAi(GameObject go, float speed, float shootRadius, bool flyer = false)
	{
		NavMeshAgent agent = flyer ? Build.Add<NavMeshAgent>("NavMeshAgent", go.transform) : go.AddComponent<NavMeshAgent>();
		agent.speed = speed;
		Ai ai = go.AddComponent<Ai>();
		ai.isFlyer = flyer;
		ai.scanRadius = 100f;
		ai.shootRadius = shootRadius;
		ai.rotationSpeed = 180f;
		ai.accuracy = 0.9f;
		ai.autoWeaponChange = true;
		go.AddComponent<MovingMetricsHelper>();
		return ai;
	}

	static GameObject Mech(int id)
	{
		ItemStatsModel item = Data.Items.characters[id];
		GameObject go = Actor("Mech" + id, CharacterStats.ActorType.Character, id, 100f + item.armor, SearchableCharacter.SearchableCharacterType.Player);
		ComponentFinder finder = go.GetComponent<ComponentFinder>();
		finder.gunSocket = Build.Object("GunSocket", finder.weaponPlatformVertical).transform;
		finder.cameraPositionController = Build.Add<CameraPositionController>("CameraPosition", finder.weaponPlatformHorizontal);
		finder.cameraPositionController.transform.localPosition = new Vector3(1f, 2f, -6f);
		finder.playerAnimationControl = Build.Add<PlayerAnimationControl>("Animation", finder.body);
		finder.playerAnimationControl.animator = finder.playerAnimationControl.gameObject.AddComponent<Animator>();
		CharacterStats stats = go.GetComponent<CharacterStats>();
		stats.deadBodyPrefab = Prefabs.Get("DeadMech");
		stats.regenRate = 0.02f;
		stats.regenCooldown = 1f;
		AddAi(go, item.speed, 30f).enabled = false;
		PlayerController controller = go.AddComponent<PlayerController>();
		controller.moveSpeed = item.speed;
		go.AddComponent<ActionsController>();
		AbilitiesManager abilities = go.AddComponent<AbilitiesManager>();
		abilities.abilityGranade = GrenadeThrower(finder.weaponPlatformHorizontal);
		abilities.abilityDrone = DroneLauncher(finder.weaponPlatformHorizontal, "DroneLauncher", ActionsController.ActionType.Drone, SearchableCharacter.SearchableCharacterType.Drone);
		abilities.abilityClass = DroneLauncher(finder.weaponPlatformHorizontal, "VehicleLauncher", ActionsController.ActionType.ClassAbility, SearchableCharacter.SearchableCharacterType.Vehicle);
		CharacterCustomizer customizer = go.AddComponent<CharacterCustomizer>();
		customizer.renderers = new System.Collections.Generic.List<Transform> { finder.body.GetChild(0) };
		return go;
	}

	static AbilityActivator GrenadeThrower(Transform parent)
	{
		AbilityActivatorGrenade grenade = Build.Add<AbilityActivatorGrenade>("GrenadeThrower", parent);
		grenade.actionType = ActionsController.ActionType.GrenadeThrow;
		grenade.startAmmo = 3;
		grenade.energyPrice = 0;
		grenade.regularCooldownTime = 5f;
		grenade.regenCooldownTime = 15f;
		Build.Object("BarrelEnd", grenade.transform).transform.localPosition = new Vector3(0f, 1f, 1f);
		return grenade;
	}

	// Calls in the equipped drone, or the equipped vehicle.
	static AbilityActivator DroneLauncher(Transform parent, string name, ActionsController.ActionType action, SearchableCharacter.SearchableCharacterType type)
	{
		AbilityActivatorDrone drone = Build.Add<AbilityActivatorDrone>(name, parent);
		drone.actionType = action;
		drone.searchableCharacterType = type;
		drone.maxActorsOnScene = 1;
		drone.startAmmo = 2;
		drone.energyPrice = 0;
		drone.regularCooldownTime = 10f;
		drone.regenCooldownTime = 20f;
		drone.barrelEndTransform = Build.Object("BarrelEnd", drone.transform).transform;
		drone.barrelEndTransform.localPosition = new Vector3(0f, 0f, 5f);
		return drone;
	}

	static GameObject Weapon(int id)
	{
		ItemStatsModel item = Data.Items.weapons[id];
		ShooterBullet shooter = Build.Add<ShooterBullet>("Weapon" + id);
		shooter.weaponId = id;
		shooter.damage = item.damage;
		shooter.fireRate = item.fireRate;
		shooter.distance = item.distance;
		shooter.recoilValues = item.recoil;
		shooter.shootHeat = item.heat;
		bool launcher = id >= 30, pistol = id < 10;
		shooter.weaponType = pistol ? Shooter.WeaponType.Pistol : Shooter.WeaponType.Rifle;
		shooter.clipSize = launcher ? 4 : pistol ? 12 : 30;
		shooter.startAmmo = launcher ? 20 : pistol ? WeaponManager.UNLIMITED_AMMO : 300;
		shooter.reloadTime = launcher ? 2f : 1f;
		shooter.bulletsAtOnce = 1;
		shooter.chaoticSpread = true;
		shooter.spreadX = shooter.spreadY = 1f;
		shooter.bulletPrefab = Prefabs.Get(launcher ? "BulletRocket" : "BulletFast");
		shooter.weaponSprite = Build.Sprite("Weapon" + id);
		shooter.gameObject.AddComponent<AudioSource>();
		Build.Object("BarrelEnd", shooter.transform).transform.localPosition = new Vector3(0f, 0f, 1.5f);
		Build.Object("LeftHandPos", shooter.transform);
		return shooter.gameObject;
	}

	static void EnemyGun(Transform parent, string name, float damage, float fireRate, float distance)
	{
		ShooterBullet gun = Build.Add<ShooterBullet>(name, parent);
		gun.damage = damage;
		gun.fireRate = fireRate;
		gun.distance = distance;
		gun.clipSize = 0;
		gun.startAmmo = WeaponManager.UNLIMITED_AMMO;
		gun.bulletsAtOnce = 1;
		gun.spreadX = gun.spreadY = 2f;
		gun.bulletPrefab = Prefabs.Get("BulletFast");
		Build.Object("BarrelEnd", gun.transform).transform.localPosition = new Vector3(0f, 0f, 1f);
	}

	static GameObject Enemy(string name, int tier, bool medic)
	{
		GameObject go = Actor(name, CharacterStats.ActorType.Default, 0, 60f * tier, medic ? SearchableCharacter.SearchableCharacterType.Medic : tier >= 5 ? SearchableCharacter.SearchableCharacterType.Boss : SearchableCharacter.SearchableCharacterType.Default);
		CharacterStats stats = go.GetComponent<CharacterStats>();
		stats.power = tier;
		Ai ai = AddAi(go, 3f, 20f);
		ai.healer = medic;
		Transform platform = go.GetComponent<ComponentFinder>().weaponPlatformVertical;
		EnemyGun(platform, "Gun", 4f * tier, 300f, 25f);
		EnemyGun(platform, "GunClose", 6f * tier, 200f, 10f);
		BonusSpawner drops = go.AddComponent<BonusSpawner>();
		drops.overallDropChance = 30f;
		drops.bonusDropCount = 1;
		foreach (global::Bonus.Bonus_type type in new[] { global::Bonus.Bonus_type.health, global::Bonus.Bonus_type.ammo_primary, global::Bonus.Bonus_type.currency })
			drops.bonusPrefabs.Add(new BonusPrefab { bp = Prefabs.Get("Bonus_" + type), dropChance = 1 });
		return go;
	}

	static GameObject Base<T>(string name) where T : BaseSpawner
	{
		GameObject go = Actor(name, CharacterStats.ActorType.Default, 0, 2000f, SearchableCharacter.SearchableCharacterType.Base);
		go.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
		go.GetComponent<CharacterStats>().power = 0;
		Ai ai = AddAi(go, 0f, 25f);
		ai.rotateOnlyHorizontal = true;
		Transform platform = go.GetComponent<ComponentFinder>().weaponPlatformVertical;
		EnemyGun(platform, "Turret", 15f, 120f, 25f);
		EnemyGun(platform, "TurretHeavy", 30f, 60f, 25f);
		T spawner = go.AddComponent<T>();
		spawner.startReinforcementsCooldownTime = 20f;
		spawner.respawnPositions = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			spawner.respawnPositions[i] = Build.Object("SpawnPoint" + i, go.transform).transform;
			spawner.respawnPositions[i].localPosition = new Vector3(-6f + 6f * i, 0f, -6f);
		}
		spawner.actorPrefabMedic = Prefabs.Get("EnemyMedic");
		spawner.actorPrefabsTier1 = new[] { Prefabs.Get("EnemyT1") };
		spawner.actorPrefabsTier2 = new[] { Prefabs.Get("EnemyT2") };
		spawner.actorPrefabsTier3 = new[] { Prefabs.Get("EnemyT3") };
		spawner.actorPrefabsTier4 = new[] { Prefabs.Get("EnemyT4") };
		spawner.actorPrefabsTier5 = new[] { Prefabs.Get("EnemyT5") };
		return go;
	}

	static GameObject TrainingTarget()
	{
		GameObject go = Actor("TrainingTarget", CharacterStats.ActorType.Default, 0, 50f, SearchableCharacter.SearchableCharacterType.Default);
		go.GetComponent<CharacterStats>().power = 1;
		return go;
	}

	static GameObject Drone(int id)
	{
		ItemStatsModel item = Data.Items.drones[id];
		GameObject go = Actor("Drone" + id, CharacterStats.ActorType.Drone, id, item.armor, SearchableCharacter.SearchableCharacterType.Drone);
		go.GetComponent<CharacterStats>().power = 0;
		AddAi(go, item.speed, 20f, true);
		EnemyGun(go.GetComponent<ComponentFinder>().weaponPlatformVertical, "DroneGun", item.damage, item.fireRate, 20f);
		CharacterCustomizer customizer = go.AddComponent<CharacterCustomizer>();
		customizer.renderers = new System.Collections.Generic.List<Transform> { go.GetComponent<ComponentFinder>().body.GetChild(0) };
		return go;
	}

	static GameObject Vehicle(int id)
	{
		ItemStatsModel item = Data.Items.vehicles[id];
		GameObject go = Actor("Vehicle" + id, CharacterStats.ActorType.Vehicle, id, item.armor, SearchableCharacter.SearchableCharacterType.Vehicle);
		ComponentFinder finder = go.GetComponent<ComponentFinder>();
		finder.cameraPositionController = Build.Add<CameraPositionController>("CameraPosition", finder.weaponPlatformHorizontal);
		AddAi(go, item.speed, 25f);
		go.AddComponent<PlayerController>().enabled = false;
		go.GetComponent<PlayerController>().moveSpeed = item.speed;
		go.AddComponent<ActionsController>();
		go.AddComponent<AbilitiesManager>();
		EnemyGun(finder.weaponPlatformVertical, "VehicleGun", item.damage, 300f, 25f);
		SphereCollider zone = Build.Add<SphereCollider>("ControlChangeSphere", go.transform);
		zone.isTrigger = true;
		zone.radius = 4f;
		zone.gameObject.AddComponent<ControlChangeSphere>();
		return go;
	}

	static GameObject Grenade(int id)
	{
		BulletSlowNetworked grenade = Build.Add<BulletSlowNetworked>("Grenade" + id);
		grenade.gameObject.AddComponent<PhotonView>();
		grenade.gameObject.AddComponent<NetworkAgentBullet>();
		grenade.damage = Data.Items.grenades[id].damage;
		grenade.damageType = id == 1 ? Bullet.DamageType.Fire : id == 2 ? Bullet.DamageType.Frost : Bullet.DamageType.Explosive;
		grenade.effectTime = id == 0 ? 0f : 4f;
		grenade.bulletSpeed = 15f;
		grenade.explosionRadius = 6f;
		grenade.hitEffectPrefab = Prefabs.Get("ExplosionEffect");
		grenade.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
		grenade.bodyRenderer = grenade.gameObject.AddComponent<MeshRenderer>();
		Rigidbody rb = grenade.gameObject.AddComponent<Rigidbody>();
		rb.useGravity = true;
		return grenade.gameObject;
	}

	static GameObject Ability(int id)
	{
		AbilityActivatorShooter ability = Build.Add<AbilityActivatorShooter>("Ability" + id);
		ability.actionType = ActionsController.ActionType.Ultimate;
		ability.aimingType = AbilityActivator.AimingType.Simple;
		ability.energyPrice = 500;
		ability.activationTime = 1f;
		ability.fireTime = 0.5f;
		ability.startAmmo = 1;
		ability.regularCooldownTime = 20f;
		ability.regenCooldownTime = 30f;
		ShooterBullet shooter = ability.gameObject.AddComponent<ShooterBullet>();
		shooter.specialWeapon = true;
		shooter.damage = Data.Items.abilities[id].damage;
		shooter.fireRate = 60f;
		shooter.distance = 60f;
		shooter.bulletsAtOnce = 1;
		shooter.bulletPrefab = Prefabs.Get("BulletRocket");
		Build.Object("BarrelEnd", ability.transform).transform.localPosition = new Vector3(0f, 0f, 1f);
		return ability.gameObject;
	}

	static GameObject BulletFast(string name, Bullet.DamageType type)
	{
		BulletFast bullet = Build.Add<BulletFast>(name);
		bullet.damageType = type;
		bullet.bulletSpeed = 300f;
		bullet.shootDistance = 100f;
		bullet.hitEffectPrefab = Prefabs.Get("HitEffect");
		bullet.fakeBullet = Build.Object("FakeBullet", bullet.transform).transform;
		bullet.fakeBullet.gameObject.AddComponent<MeshRenderer>();
		return bullet.gameObject;
	}

	static GameObject Rocket()
	{
		BulletSlow rocket = Build.Add<BulletSlow>("BulletRocket");
		rocket.damageType = Bullet.DamageType.Explosive;
		rocket.bulletSpeed = 40f;
		rocket.explosionRadius = 5f;
		rocket.shootDistance = 100f;
		rocket.hitEffectPrefab = Prefabs.Get("ExplosionEffect");
		SphereCollider collider = rocket.gameObject.AddComponent<SphereCollider>();
		collider.radius = 0.3f;
		collider.isTrigger = true;
		rocket.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return rocket.gameObject;
	}

	static GameObject Bonus(global::Bonus.Bonus_type type)
	{
		Bonus bonus = Build.Add<Bonus>("Bonus_" + type);
		bonus.bonus_type = type;
		bonus.bonusValue = type == global::Bonus.Bonus_type.currency ? 1 : 100;
		bonus.gameObject.AddComponent<PhotonView>();
		bonus.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		SphereCollider pickup = Build.Add<SphereCollider>("Pickup", bonus.transform);
		pickup.isTrigger = true;
		pickup.radius = 2f;
		bonus.gameObject.AddComponent<Rigidbody>();
		return bonus.gameObject;
	}

	// A body takes on the paint of a mech or drone, so it carries a CharacterCustomizer.
	static GameObject DeadBody(string name)
	{
		DeadBodyLifetime body = Build.Add<DeadBodyLifetime>(name);
		MeshRenderer mesh = Build.Add<MeshRenderer>("Mesh", body.transform);
		body.gameObject.AddComponent<CharacterCustomizer>().renderers = new System.Collections.Generic.List<Transform> { mesh.transform };
		body.gameObject.AddComponent<BoxCollider>().enabled = false;
		body.rootRigidbody = body.gameObject.AddComponent<Rigidbody>();
		body.rootRigidbody.isKinematic = true;
		return body.gameObject;
	}

	static GameObject HealthBar()
	{
		HealthSliderHover bar = Build.Add<HealthSliderHover>("HealthBar");
		bar.gameObject.AddComponent<RectTransform>();
		bar.gameObject.AddComponent<CanvasGroup>();
		Build.Add<Slider>("Slider", bar.transform);
		bar.sliderImage = Build.Image("SliderImage", bar.transform);
		bar.nameText = Build.Text("NameText", bar.transform);
		bar.chatIconImage = Build.Image("ChatIcon", bar.transform);
		return bar.gameObject;
	}

	static GameObject KillRow()
	{
		KillMessage row = Build.Add<KillMessage>("KillRow");
		row.gameObject.AddComponent<RectTransform>();
		row.gameObject.AddComponent<CanvasGroup>();
		row.messageTextGo = Build.Object("Message", row.transform);
		row.killerText = Build.Text("KillerText", row.transform);
		row.killedText = Build.Text("KilledText", row.transform);
		return row.gameObject;
	}

	static GameObject ScoreRow()
	{
		ScoreRow row = Build.Add<ScoreRow>("ScoreRow");
		row.backgroundImage = row.gameObject.AddComponent<Image>();
		row.positionText = Build.Text("Position", row.transform);
		row.nameText = Build.Text("Name", row.transform);
		row.killsText = Build.Text("Kills", row.transform);
		row.deathsText = Build.Text("Deaths", row.transform);
		row.scoreText = Build.Text("Score", row.transform);
		row.rankText = Build.Text("Rank", row.transform);
		row.rankPic = Build.Image("RankPic", row.transform);
		return row.gameObject;
	}

	static GameObject ChatRow()
	{
		ChatMessage row = Build.Add<ChatMessage>("ChatRow");
		row.gameObject.AddComponent<RectTransform>();
		row.gameObject.AddComponent<CanvasGroup>();
		row.senderNameText = Build.Text("SenderName", row.transform);
		row.messageText = Build.Text("MessageText", row.transform);
		row.messageImage = Build.Image("MessageImage", row.transform);
		return row.gameObject;
	}
}
