/*
 * Registers a builder under each prefab name the battle spawns, and holds those builders. Register
 * passes each name with a Func<GameObject> to EngineHost.RegisterPrefab through Reg, so each
 * prefab is made only when its builder is called. Builders fetch the prefabs they refer to with
 * Prefabs.Get, using names from this same table; DirectorAssault's AllyBase and Weapon's
 * BulletFast are two examples. Most fighters go through Actor, which lays out the shared
 * colliders, ComponentFinder platforms and CharacterStats. Mech, Enemy, Base, Drone and Vehicle
 * then add AI, guns, animation and customizers on top. Shot prefabs are keyed by shot kind and
 * damage type through AmmoName.
 */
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
		// Four modes use the plain Director component; Assault and Training have their own
		// builders, which also set prefab references.
		Reg("DirectorDemo", () => Director<Director>("DirectorDemo"));
		Reg("DirectorSurvive", () => Director<Director>("DirectorSurvive"));
		Reg("DirectorDefence", () => Director<Director>("DirectorDefence"));
		Reg("DirectorDeathmatch", () => Director<Director>("DirectorDeathmatch"));
		Reg("DirectorAssault", DirectorAssault);
		Reg("DirectorTraining", DirectorTraining);
		// The score counter gets a PhotonView, as the directors do.
		Reg("ScoreCounter", () => { var c = Build.Add<NetworkScoreCounter>("ScoreCounter"); c.gameObject.AddComponent<PhotonView>(); return c.gameObject; });

		// Each loop copies its counter into a new local before the lambda captures it. A for
		// loop's variable is one variable for all iterations, so without the copy every Mech
		// builder would read 2 once the loop had ended.
		for (int i = 0; i < 2; i++) { int id = i; Reg("Mech" + id, () => Mech(id)); }
		// These are ids 0 to 39; Weapon reads their stats from Data.Items.weapons by the same id.
		for (int i = 0; i < 40; i++) { int id = i; Reg("Weapon" + id, () => Weapon(id)); }
		// Five tiers, EnemyT1 to EnemyT5, with the tier also fixing health, gun damage and the
		// boss case inside Enemy.
		for (int tier = 1; tier <= 5; tier++) { int t = tier; Reg("EnemyT" + t, () => Enemy("EnemyT" + t, t, false)); }
		// The medic is a tier-1 enemy with the medic flag set.
		Reg("EnemyMedic", () => Enemy("EnemyMedic", 1, true));
		Reg("AllyBase", () => Base<BaseSpawnerAlly>("AllyBase"));
		Reg("EnemyBase", () => Base<BaseSpawnerEnemy>("EnemyBase"));
		Reg("TeamBase", () => Base<BaseSpawnerTeam>("TeamBase"));
		Reg("TrainingTarget", TrainingTarget);
		// Three drones, two vehicles, three grenades and four abilities: the same counts as the
		// Armory's id ranges for those categories.
		for (int i = 0; i < 3; i++) { int id = i; Reg("Drone" + id, () => Drone(id)); }
		for (int i = 0; i < 2; i++) { int id = i; Reg("Vehicle" + id, () => Vehicle(id)); }
		for (int i = 0; i < 3; i++) { int id = i; Reg("Grenade" + id, () => Grenade(id)); }
		for (int i = 0; i < 4; i++) { int id = i; Reg("Ability" + id, () => Ability(id)); }

		// Each of the five ammo types gets four shot prefabs, 20 in all. Fire, for example, gives
		// BulletFastFire, BulletRocketFire, BulletSmartFire and BeamFire, while Ballistic gives
		// the bare names BulletFast, BulletRocket, BulletSmart and Beam.
		foreach (Bullet.DamageType type in AmmoTypes)
		{
			Bullet.DamageType t = type;
			Reg(AmmoName("BulletFast", t), () => BulletFast(AmmoName("BulletFast", t), t));
			Reg(AmmoName("BulletRocket", t), () => Rocket<BulletSlow>(AmmoName("BulletRocket", t), t).gameObject);
			// A smart rocket is built like a rocket and then given a homing sensitivity of 3.
			Reg(AmmoName("BulletSmart", t), () => { BulletSmart smart = Rocket<BulletSmart>(AmmoName("BulletSmart", t), t); smart.homingSensitivity = 3f; return smart.gameObject; });
			// With a null barrel end, the beam is made at the root, unlike the beam Weapon builds
			// under its barrel.
			Reg(AmmoName("Beam", t), () => Beam(AmmoName("Beam", t), t, null).gameObject);
		}
		Reg("MuzzleFlash", () => ParticleEffect<ParticleSystemModifier>("MuzzleFlash", null).gameObject);
		// The four mod parts are the ones Weapon's customizer lists fetch by name.
		Reg("WeaponModBarrel1", () => WeaponModPart<WeaponMod>("WeaponModBarrel1").gameObject);
		Reg("WeaponModLaser1", () => { WeaponMod mod = WeaponModPart<WeaponMod>("WeaponModLaser1"); mod.gameObject.AddComponent<LineRenderer>(); mod.gameObject.AddComponent<DisableLaserSights>(); return mod.gameObject; });
		Reg("WeaponModScope0", () => WeaponModPart<WeaponMod>("WeaponModScope0").gameObject);
		Reg("WeaponModScope1", () => WeaponModPart<WeaponMod>("WeaponModScope1").gameObject);
		// The five effects all use the HitEffect component; the copy e gives each lambda its own
		// name.
		foreach (string effect in new[] { "HitEffect", "FireEffect", "IceCube", "HealingEffect", "HackEffect" }) { string e = effect; Reg(e, () => Build.Add<HitEffect>(e).gameObject); }
		Reg("ExplosionEffect", ExplosionEffect);
		Reg("NuclearExplosion", NuclearExplosion);
		Reg("FakeRocket", () => { var r = Build.Add<FakeRocketFlyUp>("FakeRocket"); r.maxLifeTime = 1f; Build.Add<MeshRenderer>("Mesh", r.transform); return r.gameObject; });
		// AirStrike uses this as its sub bullet, an explosive blast of radius 4 with the
		// ExplosionEffect.
		Reg("StrikeExplosion", () => { var e = Build.Add<BulletExplosion>("StrikeExplosion"); e.damageType = Bullet.DamageType.Explosive; e.explosionRadius = 4f; e.hitEffectPrefab = Prefabs.Get("ExplosionEffect"); return e.gameObject; });
		Reg("NukeShell", NukeShell);
		Reg("AirStrike", AirStrike);
		Reg("ArtStrike", ArtStrike);
		// The fire grenade drops this zone. It burns for 5 s in 5 ticks within radius 4.
		Reg("BurnZone", () => { var b = Build.Add<BulletBurning>("BurnZone"); b.damageType = Bullet.DamageType.Fire; b.explosionRadius = 4f; b.burnDuration = 5f; b.tickCount = 5; b.effectTime = 4f; return b.gameObject; });
		// The frost grenade uses this as its hit effect; its HitEffect lives 3 s.
		Reg("FrozenField", () => { var f = Build.Add<FrozenField>("FrozenField"); f.damageType = Bullet.DamageType.Frost; f.gameObject.AddComponent<HitEffect>().maxLifeTime = 3f; return f.gameObject; });
		// The hacker drone fires this field, which shows HackEffect.
		Reg("HackField", () => { var h = Build.Add<HackField>("HackField"); h.hackDistance = 25f; h.hackTime = 10f; h.totalLifeTime = 1f; h.hitEffectPrefab = Prefabs.Get("HackEffect"); return h.gameObject; });
		Reg("Dispenser", Dispenser);
		// Debris lasts 3 s, and its smoke child is passed false when it is made.
		Reg("Debris", () => { var d = Build.Add<ObjectLifetime>("Debris"); d.maxLifeTime = 3f; d.collapse = true; d.ps = Build.Object("Smoke", d.transform, false); Build.Add<LineRenderer>("Spark", d.transform); return d.gameObject; });
		Reg("DeadBody", () => DeadBody("DeadBody"));
		// DeadMech is built the same way as DeadBody; Mech swaps it in for the DeadBody that Actor
		// sets.
		Reg("DeadMech", () => DeadBody("DeadMech"));
		// There is one bonus prefab per enum value, named Bonus_ plus the value's name, which is
		// how Enemy looks up Bonus_health, Bonus_ammo_primary and Bonus_currency.
		foreach (global::Bonus.Bonus_type type in Enum.GetValues(typeof(global::Bonus.Bonus_type))) { var t = type; Reg("Bonus_" + t, () => Bonus(t)); }
		Reg("HealthBar", HealthBar);
		Reg("HealingField", () => { var f = Build.Add<HealingField>("HealingField"); f.healingPower = 20f; f.totalLifetime = 3f; return f.gameObject; });
		Reg("RadarArrow", () => { var a = Build.Add<RadarArrow>("RadarArrow"); a.gameObject.AddComponent<Image>(); return a.gameObject; });
		Reg("KillRow", KillRow);
		Reg("ChatRow", ChatRow);
		Reg("ScoreRow", ScoreRow);
	}

	static void Reg(string name, Func<GameObject> build) { EngineHost.RegisterPrefab(name, build); }

	/// <summary>
	/// A director is tagged "Director" and given a PhotonView. The typed versions read their
	/// component back with GetComponent.
	/// </summary>
	static GameObject Director<T>(string name) where T : Director
	{
		T director = Build.Add<T>(name);
		director.gameObject.tag = "Director";
		director.gameObject.AddComponent<PhotonView>();
		return director.gameObject;
	}

	static GameObject DirectorAssault()
	{
		// The assault director is pointed at the three base prefabs by their registered names.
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
		// The training director spawns the TrainingTarget prefab.
		go.GetComponent<DirectorTraining>().targetPrefab = Prefabs.Get("TrainingTarget");
		return go;
	}

	// An actor: networked identity, health, the platforms ComponentFinder hands out, a collider
	// that takes damage, and a kinematic body for the triggers.
	static GameObject Actor(string name, CharacterStats.ActorType actorType, int actorId, float health, SearchableCharacter.SearchableCharacterType searchType, float shieldHp = 0f)
	{
		// The body's collider is on the layer the AI looks for; a hitbox inside it is on the layer that
		// shots and blasts hit: the aliens' for enemies, another for the rest.
		GameObject go = Build.Object(name);
		// The root is on layer 19 and the hitbox on layer 12; Enemy moves its hitbox to layer 11.
		go.layer = 19;
		go.AddComponent<PhotonView>();
		// Both boxes are 2 by 3 by 2 and rest on the actor's origin; Base enlarges both.
		Stand(go.AddComponent<BoxCollider>(), new Vector3(2f, 3f, 2f));
		GameObject hitbox = Build.Object("Hitbox", go.transform);
		hitbox.layer = 12;
		Stand(hitbox.AddComponent<BoxCollider>(), new Vector3(2f, 3f, 2f));
		// DamageReciever sits on the hitbox and also on the root, added further down.
		hitbox.AddComponent<DamageReciever>();
		go.AddComponent<Rigidbody>().isKinematic = true;
		// The platforms form a chain: battlePlatform, then weaponPlatformHorizontal 2 units up,
		// then weaponPlatformVertical, which carries the eye and the look targets, so the aim
		// follows both turns. lookControlHorizontal is the same transform as the horizontal
		// platform.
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
		// The look target is placed 50 units along the vertical platform's forward axis.
		finder.factLookAt.localPosition = new Vector3(0f, 0f, 50f);
		finder.controlLookAt = Build.Object("ControlLookAt", finder.weaponPlatformVertical).transform;
		// The health bar anchor is 4 units above the root.
		finder.healthBarPos = Build.Add<RotationStabilisator>("HealthBarPos", go.transform).transform;
		finder.healthBarPos.localPosition = new Vector3(0f, 4f, 0f);
		go.AddComponent<NetworkTransformAgent>();
		go.AddComponent<Animator>();
		go.AddComponent<BattlePlatformSpeed>();
		finder.vehicleExit = Build.Object("VehicleExit", go.transform).transform;
		// The vehicle exit point is 3 units to the actor's side.
		finder.vehicleExit.localPosition = new Vector3(3f, 0f, 0f);
		// A positive shieldHp builds a networked shield with that many points: 100 for mechs and
		// 500 for bases. Otherwise the actor gets a plain ForceField. Base depends on this when it
		// reads ForceFieldNetworked from finder.forceField.
		finder.forceField = shieldHp > 0f ? Shield(go.transform, shieldHp).transform : Build.Add<ForceField>("ForceField", go.transform).transform;
		finder.healthField = Build.Object("HealthField", go.transform, false).transform;

		CharacterStats stats = go.AddComponent<CharacterStats>();
		stats.actorType = actorType;
		stats.actorId = actorId;
		stats.maxHealth = health;
		// Health starts full. Mech, for example, passes 100 plus the item's armor as both the
		// maximum and the starting value.
		stats.currentHealth = health;
		stats.searchableCharacterType = searchType;
		// These are defaults that builders may replace; Mech changes the dead body to DeadMech.
		stats.deadBodyPrefab = Prefabs.Get("DeadBody");
		stats.healthBarPrefab = Prefabs.Get("HealthBar");
		go.AddComponent<DamageReciever>();
		go.AddComponent<NetworkAgent>();
		SpecialBulletEffectApplyer effects = go.AddComponent<SpecialBulletEffectApplyer>();
		// The special bullet effects use the fire, ice cube and healing effects registered by name
		// in Register.
		effects.fireEffectPrefab = Prefabs.Get("FireEffect");
		effects.iceCubePrefab = Prefabs.Get("IceCube");
		effects.healingEffectPrefab = Prefabs.Get("HealingEffect");
		go.AddComponent<WeaponManager>();
		return go;
	}

	// A box that stands on the ground at the actor's feet.
	static void Stand(BoxCollider box, Vector3 size)
	{
		// The centre is half the height up, so the box spans from 0 to the full height; a 6-high
		// base box gets centre y 3.
		box.size = size;
		box.center = new Vector3(0f, size.y / 2f, 0f);
	}

	// Drives the actor when no player does, with its NavMeshAgent (a flyer's on a child it hovers
	// above).
	static Ai AddAi(GameObject go, float speed, float shootRadius, bool flyer = false)
	{
		// A flyer's agent sits on a child named NavMeshAgent, and Drone finds that child by this
		// name to add its Hover. A walker's agent sits on the root.
		NavMeshAgent agent = flyer ? Build.Add<NavMeshAgent>("NavMeshAgent", go.transform) : go.AddComponent<NavMeshAgent>();
		agent.speed = speed;
		agent.radius = 1f;
		Ai ai = go.AddComponent<Ai>();
		ai.isFlyer = flyer;
		// Every Ai built here scans 100 units, turns at 180 and has accuracy 0.9; the callers
		// choose only speed, shoot radius and the flyer flag.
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
		// Mech health is 100 plus the item's armor, with a 100-point networked shield.
		GameObject go = Actor("Mech" + id, CharacterStats.ActorType.Character, id, 100f + item.armor, SearchableCharacter.SearchableCharacterType.Player, 100f);
		ComponentFinder finder = go.GetComponent<ComponentFinder>();
		finder.gunSocket = Build.Object("GunSocket", finder.weaponPlatformVertical).transform;
		finder.cameraPositionController = Build.Add<CameraPositionController>("CameraPosition", finder.weaponPlatformHorizontal);
		// The camera sits 1 unit right, 2 up and 6 behind on the horizontal platform, so it turns
		// with the mech's yaw.
		finder.cameraPositionController.transform.localPosition = new Vector3(1f, 2f, -6f);
		finder.playerAnimationControl = MechAnimation(finder);
		// A trigger sphere carries the CollisionChecker, and finder.collisionChecker points at it.
		SphereCollider contact = Build.Add<SphereCollider>("CollisionChecker", go.transform);
		contact.isTrigger = true;
		contact.gameObject.AddComponent<CollisionChecker>();
		finder.collisionChecker = contact.transform;
		// BodyMesh is the mesh object Actor put under the body.
		finder.body.Find("BodyMesh").gameObject.AddComponent<VisibilityChecker>();
		CameraCollisionDetector cameraCollision = finder.cameraPositionController.gameObject.AddComponent<CameraCollisionDetector>();
		cameraCollision.cameraPositionController = finder.cameraPositionController;
		cameraCollision.networkAgent = go.GetComponent<NetworkAgent>();
		// The camera's detector gets a 0.5-radius trigger sphere.
		SphereCollider cameraSphere = cameraCollision.gameObject.AddComponent<SphereCollider>();
		cameraSphere.isTrigger = true;
		cameraSphere.radius = 0.5f;
		CharacterStats stats = go.GetComponent<CharacterStats>();
		stats.deadBodyPrefab = Prefabs.Get("DeadMech");
		// The mech regenerates at 0.02 with a 1 s cooldown, values only Mech sets.
		stats.regenRate = 0.02f;
		stats.regenCooldown = 1f;
		// The mech gets an Ai, switched off, and a PlayerController, both using the item's speed;
		// Vehicle does the reverse.
		AddAi(go, item.speed, 30f).enabled = false;
		PlayerController controller = go.AddComponent<PlayerController>();
		controller.moveSpeed = item.speed;
		go.AddComponent<ActionsController>();
		AbilitiesManager abilities = go.AddComponent<AbilitiesManager>();
		// All three ability activators sit on the horizontal platform. The drone and class slots
		// use the same launcher builder with different actions and target types.
		abilities.abilityGranade = GrenadeThrower(finder.weaponPlatformHorizontal);
		abilities.abilityDrone = DroneLauncher(finder.weaponPlatformHorizontal, "DroneLauncher", ActionsController.ActionType.Drone, SearchableCharacter.SearchableCharacterType.Drone);
		abilities.abilityClass = DroneLauncher(finder.weaponPlatformHorizontal, "VehicleLauncher", ActionsController.ActionType.ClassAbility, SearchableCharacter.SearchableCharacterType.Vehicle);
		CharacterCustomizer customizer = go.AddComponent<CharacterCustomizer>();
		// GetChild(0) is BodyMesh, the body's first child from Actor; the Animation object
		// MechAnimation added comes after it.
		customizer.renderers = new System.Collections.Generic.List<Transform> { finder.body.GetChild(0) };
		controller.orbitalStrikes = new[] { Prefabs.Get("AirStrike"), Prefabs.Get("ArtStrike") };
		// The drones' formation: a slot each on both sides and behind.
		finder.droneFormationHelper = Build.Add<DroneFormationHelper>("DroneFormation", go.transform);
		// The slots land at (-4, 4, 0) for i = 0, (0, 4, -4) for i = 1 and (4, 4, 0) for i = 2.
		for (int i = 0; i < 3; i++)
			Build.Add<DronePositionHelper>("DroneSlot" + i, finder.droneFormationHelper.transform).transform.localPosition = new Vector3(-4f + 4f * i, 4f, i == 1 ? -4f : 0f);
		return go;
	}

	// The mech's animation: the hands' targets of each weapon pose, aimed through IK, and the steps'
	// sound.
	static HumanoidAnimationControl MechAnimation(ComponentFinder finder)
	{
		HumanoidAnimationControl animation = Build.Add<HumanoidAnimationControl>("Animation", finder.body);
		animation.animator = animation.gameObject.AddComponent<Animator>();
		animation.ikActive = true;
		animation.lookAtObj = finder.factLookAt;
		// Every pose hangs from the vertical weapon platform, so the hand targets follow the aim
		// up and down.
		Transform poses = finder.weaponPlatformVertical;
		animation.rightHandTargetUpper = HandTarget(poses, "Upper");
		animation.rightHandTargetMiddle = HandTarget(poses, "Middle");
		animation.rightHandTargetLower = HandTarget(poses, "Lower");
		animation.rightHandTargetPistol = HandTarget(poses, "Pistol");
		animation.rightHandTargetUpperSprint = HandTarget(poses, "UpperSprint");
		animation.rightHandTargetMiddleSprint = HandTarget(poses, "MiddleSprint");
		animation.rightHandTargetLowerSprint = HandTarget(poses, "LowerSprint");
		animation.rightHandTargetPistolSprint = HandTarget(poses, "PistolSprint");
		// The step sounds play through an AudioSource on the same object.
		animation.gameObject.AddComponent<AnimEventSoundControl>().animEffectAudio = animation.gameObject.AddComponent<AudioSource>();
		return animation;
	}

	// A weapon holder, its recoil animator, and the right hand's target with the left hand's.
	static Transform HandTarget(Transform parent, string pose)
	{
		// Each pose builds a chain of Holder, then Recoil with its own Animator, then RightHand,
		// then LeftHand; only the right hand is returned, and the left hand is reached as its
		// child.
		Transform recoil = Build.Object(pose + "Recoil", Build.Object(pose + "Holder", parent).transform).transform;
		recoil.gameObject.AddComponent<Animator>();
		Transform rightHand = Build.Object(pose + "RightHand", recoil).transform;
		Build.Object(pose + "LeftHand", rightHand);
		return rightHand;
	}

	// The owner's shield, grown back by the shield bonus.
	static ForceFieldNetworked Shield(Transform parent, float hp)
	{
		ForceFieldNetworked shield = Build.Add<ForceFieldNetworked>("ForceField", parent);
		// The shield's collider is a sphere of radius 3, and its material is a new one named
		// ShieldMaterial.
		shield.gameObject.AddComponent<SphereCollider>().radius = 3f;
		shield.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "ShieldMaterial" };
		shield.startHp = hp;
		return shield;
	}

	static AbilityActivator GrenadeThrower(Transform parent)
	{
		AbilityActivatorGrenade grenade = Build.Add<AbilityActivatorGrenade>("GrenadeThrower", parent);
		grenade.actionType = ActionsController.ActionType.GrenadeThrow;
		// The thrower starts with 3 grenades and costs no energy, with cooldowns of 5 s and 15 s.
		grenade.startAmmo = 3;
		grenade.energyPrice = 0;
		grenade.regularCooldownTime = 5f;
		grenade.regenCooldownTime = 15f;
		grenade.gameObject.AddComponent<TrajectoryPredictor>();
		// Grenades leave 1 unit up and 1 ahead of the thrower.
		Build.Object("BarrelEnd", grenade.transform).transform.localPosition = new Vector3(0f, 1f, 1f);
		return grenade;
	}

	// Calls in the equipped drone, or the equipped vehicle.
	static AbilityActivator DroneLauncher(Transform parent, string name, ActionsController.ActionType action, SearchableCharacter.SearchableCharacterType type)
	{
		AbilityActivatorDrone drone = Build.Add<AbilityActivatorDrone>(name, parent);
		drone.actionType = action;
		drone.searchableCharacterType = type;
		// Only one launched actor is allowed at a time, with 2 charges and no energy cost.
		drone.maxActorsOnScene = 1;
		drone.startAmmo = 2;
		drone.energyPrice = 0;
		drone.regularCooldownTime = 10f;
		drone.regenCooldownTime = 20f;
		drone.barrelEndTransform = Build.Object("BarrelEnd", drone.transform).transform;
		// Launched actors appear 5 units ahead.
		drone.barrelEndTransform.localPosition = new Vector3(0f, 0f, 5f);
		return drone;
	}

	/// <summary>
	/// Ballistic comes first, and AddAmmoTypes walks this array in order, so ammo type entries
	/// follow the same order.
	/// </summary>
	static readonly Bullet.DamageType[] AmmoTypes = { Bullet.DamageType.Ballistic, Bullet.DamageType.Fire, Bullet.DamageType.Frost, Bullet.DamageType.ArmorPiercing, Bullet.DamageType.Explosive };

	// The prefab of a shot with that ammo: the shot's own name for ballistic ammo.
	static string AmmoName(string shot, Bullet.DamageType type) { return type == Bullet.DamageType.Ballistic ? shot : shot + type; }

	// A weapon item: its kind of shot by id (a beam, blades, smart rockets, rockets or bullets), the
	// places its mods fit and the shots of each ammo type.
	static GameObject Weapon(int id)
	{
		ItemStatsModel item = Data.Items.weapons[id];
		// The shot is chosen by id, and the checks are ordered: 11 is Beam, 31 is Blades ahead of
		// the 30-and-up test, 26 is BulletSmart, 35 is BulletRocket, and 12 is BulletFast.
		string shot = id == 11 ? "Beam" : id == 31 ? "Blades" : id == 26 ? "BulletSmart" : id >= 30 ? "BulletRocket" : "BulletFast";
		GameObject go = Build.Object("Weapon" + id);
		Transform barrelEnd = Build.Object("BarrelEnd", go.transform).transform;
		barrelEnd.localPosition = new Vector3(0f, 0f, 1.5f);
		Shooter shooter;
		// Beams and blades use a ShooterBeam with one static child kept inactive. Every other shot
		// kind spawns a prefab through ShooterBullet.
		if (shot == "Beam" || shot == "Blades")
		{
			ShooterBeam beam = go.AddComponent<ShooterBeam>();
			// The beam hangs 8 units past the barrel end; the blades sit on the weapon's root.
			beam.bulletStatic = shot == "Beam" ? Beam("Beam", Bullet.DamageType.Ballistic, barrelEnd).gameObject : Blades(go.transform).gameObject;
			beam.bulletStatic.SetActive(false);
			shooter = beam;
		}
		else
		{
			ShooterBullet bullets = go.AddComponent<ShooterBullet>();
			bullets.bulletsAtOnce = 1;
			bullets.chaoticSpread = true;
			bullets.spreadX = bullets.spreadY = 1f;
			// The shot name is also the registered prefab name: BulletFast, BulletSmart or
			// BulletRocket.
			bullets.bulletPrefab = Prefabs.Get(shot);
			shooter = bullets;
		}
		shooter.weaponId = id;
		// Damage, fire rate, range, recoil and heat come from the item's stats; clip, ammo and
		// reload come from the id.
		shooter.damage = item.damage;
		shooter.fireRate = item.fireRate;
		shooter.distance = item.distance;
		shooter.recoilValues = item.recoil;
		shooter.shootHeat = item.heat;
		// Ids 30 and up are launchers and ids below 10 pistols, the same split as the Armory
		// categories. Id 35 gets a clip of 4, 20 rounds and a 2 s reload; id 5 gets 12, unlimited
		// ammo and 1 s; id 15 gets 30, 300 and 1 s.
		bool launcher = id >= 30, pistol = id < 10;
		shooter.weaponType = pistol ? Shooter.WeaponType.Pistol : Shooter.WeaponType.Rifle;
		shooter.clipSize = launcher ? 4 : pistol ? 12 : 30;
		shooter.startAmmo = launcher ? 20 : pistol ? WeaponManager.UNLIMITED_AMMO : 300;
		shooter.reloadTime = launcher ? 2f : 1f;
		// The weapon's sprite is looked up by the name WeaponN.
		shooter.weaponSprite = Build.Sprite("Weapon" + id);
		go.AddComponent<AudioSource>();
		Build.Object("LeftHandPos", go.transform);
		ParticleEffect<ParticleSystemModifier>("ShootParticle", barrelEnd);

		WeaponCustomizer customizer = go.AddComponent<WeaponCustomizer>();
		// The body is itself a mod part, with a mesh and a RecoilAnimationHelper.
		customizer.body = WeaponModPart<RecoilAnimationHelper>("Body", go.transform).gameObject;
		customizer.barrelAttachmantPos = Build.Object("BarrelAttachmentPos", barrelEnd).transform;
		customizer.laserSightPos = Build.Object("LaserSightPos", go.transform).transform;
		customizer.targetingSystemPos = Build.Object("TargetingSystemPos", go.transform).transform;
		customizer.targetingSystemStock = WeaponModPart<WeaponMod>("StockScope", customizer.targetingSystemPos).gameObject;
		// The barrel and laser lists have null at index 0, while the targeting list has a scope
		// prefab at both indices.
		customizer.barrelAttachmentsModPrefabs.AddRange(new[] { null, Prefabs.Get("WeaponModBarrel1") });
		customizer.laserSightModPrefabs.AddRange(new[] { null, Prefabs.Get("WeaponModLaser1") });
		customizer.targetingSystemModPrefabs.AddRange(new[] { Prefabs.Get("WeaponModScope0"), Prefabs.Get("WeaponModScope1") });
		// Blades get no ammo types. The beam gets Beam, BeamFire and the rest, and bullets get
		// their BulletFast, BulletSmart or BulletRocket variants.
		if (shot != "Blades") AddAmmoTypes(customizer, shot);
		return go;
	}

	static void AddAmmoTypes(WeaponCustomizer customizer, string shot)
	{
		// Each of the five entries pairs a damage type with that type's shot prefab and the shared
		// MuzzleFlash, with null and 1 as the remaining arguments.
		foreach (Bullet.DamageType type in AmmoTypes)
			customizer.ammoTypeDataList.Add(new AmmoTypeData(type, Prefabs.Get(AmmoName(shot, type)), null, Prefabs.Get("MuzzleFlash"), 1f));
	}

	// A part a mod or the weapon's body is made of: a mesh to merge, and the behaviour it carries.
	static T WeaponModPart<T>(string name, Transform parent = null) where T : Component
	{
		T part = Build.Add<T>(name, parent);
		// The mesh is new and empty, named after the part.
		part.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
		part.gameObject.AddComponent<MeshRenderer>();
		return part;
	}

	static T ParticleEffect<T>(string name, Transform parent) where T : Component
	{
		T effect = Build.Add<T>(name, parent);
		// The effect's ParticleSystem lives on a child named Particles.
		Build.Add<ParticleSystem>("Particles", effect.transform);
		return effect;
	}

	// A beam's shot: the blast that each shot sets off where the beam reaches.
	static BulletExplosion Beam(string name, Bullet.DamageType type, Transform barrelEnd)
	{
		BulletExplosion beam = Build.Add<BulletExplosion>(name, barrelEnd);
		// The blast sits 8 units ahead, which matches the 8 the lightning is given as its
		// shootDistance.
		beam.transform.localPosition = new Vector3(0f, 0f, 8f);
		beam.damageType = type;
		// Only fire and frost beams get an effect time of 3 s.
		beam.effectTime = EffectTime(type);
		beam.explosionRadius = 4f;
		beam.hitEffectPrefab = Prefabs.Get("HitEffect");
		beam.gameObject.AddComponent<LightningEffect>().shootDistance = 8f;
		return beam;
	}

	// Blades that spin round the owner, cutting what they touch.
	static BulletBlades Blades(Transform parent)
	{
		BulletBlades blades = Build.Add<BulletBlades>("Blades", parent);
		// The blades deal damage for 3 s after a 0.3 s warm-up, through a 3-radius trigger on a
		// kinematic body.
		blades.totalDamageTime = 3f;
		blades.prewarmTime = 0.3f;
		blades.hitEffectPrefab = Prefabs.Get("HitEffect");
		SphereCollider edge = blades.gameObject.AddComponent<SphereCollider>();
		edge.isTrigger = true;
		edge.radius = 3f;
		blades.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return blades;
	}

	/// <summary>
	/// Fire and frost leave a 3 s effect, and every other type 0. Beams, fast bullets and rockets
	/// all use this.
	/// </summary>
	static float EffectTime(Bullet.DamageType type) { return type == Bullet.DamageType.Fire || type == Bullet.DamageType.Frost ? 3f : 0f; }

	static ShooterBullet EnemyGun(Transform parent, string name, float damage, float fireRate, float distance)
	{
		ShooterBullet gun = Build.Add<ShooterBullet>(name, parent);
		gun.damage = damage;
		gun.fireRate = fireRate;
		gun.distance = distance;
		// A clip size of 0 with unlimited ammo gives these guns no stated clip, and their spread
		// is 2, twice the player weapons'.
		gun.clipSize = 0;
		gun.startAmmo = WeaponManager.UNLIMITED_AMMO;
		gun.bulletsAtOnce = 1;
		gun.spreadX = gun.spreadY = 2f;
		// The gun fires BulletFast. AddAmmoTypes below also lists its other ammo variants, which
		// the existing comment says a monster type switches to.
		gun.bulletPrefab = Prefabs.Get("BulletFast");
		Build.Object("BarrelEnd", gun.transform).transform.localPosition = new Vector3(0f, 0f, 1f);
		// A monster type switches the gun to its ammo.
		AddAmmoTypes(gun.gameObject.AddComponent<WeaponCustomizer>(), "BulletFast");
		return gun;
	}

	static GameObject Enemy(string name, int tier, bool medic)
	{
		// Health is 60 per tier, so a tier-5 enemy has 300. The search type is Medic for medics,
		// Boss from tier 5 up, and Default otherwise.
		GameObject go = Actor(name, CharacterStats.ActorType.Default, 0, 60f * tier, medic ? SearchableCharacter.SearchableCharacterType.Medic : tier >= 5 ? SearchableCharacter.SearchableCharacterType.Boss : SearchableCharacter.SearchableCharacterType.Default);
		// The hitbox is found by the name Actor gave it.
		go.transform.Find("Hitbox").gameObject.layer = 11;
		CharacterStats stats = go.GetComponent<CharacterStats>();
		// The enemy's power is its tier; training targets and drones use 1, bases 0.
		stats.power = tier;
		ComponentFinder finder = go.GetComponent<ComponentFinder>();
		HumanoidAnimationControlSimple animation = Build.Add<HumanoidAnimationControlSimple>("Animation", finder.body);
		animation.gameObject.AddComponent<Animator>();
		animation.lookAtObj = finder.factLookAt;
		// The head hangs under TowerBone, and so do the hand targets below.
		animation.towerBone = Build.Object("TowerBone", animation.transform).transform;
		animation.head = Build.Object("Head", animation.towerBone).transform;
		animation.lookAtCompens = finder.factLookAt;
		HacSimple hands = animation.gameObject.AddComponent<HacSimple>();
		hands.lookAtObj = finder.factLookAt;
		hands.rightHandTarget = Build.Object("RightHandTarget", animation.towerBone).transform;
		hands.leftHandTarget = Build.Object("LeftHandTarget", animation.towerBone).transform;
		finder.playerAnimationControl = animation;
		// Fire and frost monsters wear their own paint.
		MonsterCustomizer monster = go.AddComponent<MonsterCustomizer>();
		// BodyMesh is the body mesh Actor made.
		monster.renderers1.Add(finder.body.Find("BodyMesh").GetComponent<Renderer>());
		// Each DamageType name gets a material named Monster plus that name, for example
		// MonsterFire.
		foreach (string type in Enum.GetNames(typeof(Bullet.DamageType))) monster.customMaterials1.Add(new Material { name = "Monster" + type });
		monster.deadBodyMaterial = new Material { name = "MonsterDead" };
		// Tier-5 bodies are drawn twice the size.
		monster.deadBodySize = tier >= 5 ? 2f : 1f;
		// Every enemy moves at 3 and shoots within 20; medics also have Ai.healer set.
		Ai ai = AddAi(go, 3f, 20f);
		ai.healer = medic;
		Transform platform = go.GetComponent<ComponentFinder>().weaponPlatformVertical;
		// The two guns' barrels turn to the aim point.
		GunsTargetingSystem barrels = platform.gameObject.AddComponent<GunsTargetingSystem>();
		// For a tier-3 enemy, the left gun deals 12 at a rate of 300 up to 25 units, and the right
		// gun deals 18 at 200 up to 10.
		barrels.gun1 = EnemyGun(platform, "Gun", 4f * tier, 300f, 25f).transform;
		barrels.gun1.localPosition = new Vector3(-0.5f, 0f, 0f);
		barrels.gun2 = EnemyGun(platform, "GunClose", 6f * tier, 200f, 10f).transform;
		barrels.gun2.localPosition = new Vector3(0.5f, 0f, 0f);
		barrels.localTarget = Build.Object("LocalTarget", platform).transform;
		// The boss's field burns whoever near it is not of its team.
		if (tier == 5)
		{
			// Only tier 5 gets the damaging field, which deals 10 within 6 units.
			DamagingForceField field = Build.Add<DamagingForceField>("DamagingField", go.transform);
			field.shootDistance = 6f;
			field.damage = 10f;
		}
		// The drop point, which raises itself above the ground.
		BonusSpawner drops = Build.Add<BonusSpawner>("BonusSpawner", go.transform);
		// Drops use an overall chance of 30 for one bonus, picked from health, primary ammo and
		// currency, each with weight 1.
		drops.overallDropChance = 30f;
		drops.bonusDropCount = 1;
		foreach (global::Bonus.Bonus_type type in new[] { global::Bonus.Bonus_type.health, global::Bonus.Bonus_type.ammo_primary, global::Bonus.Bonus_type.currency })
			drops.bonusPrefabs.Add(new BonusPrefab { bp = Prefabs.Get("Bonus_" + type), dropChance = 1 });
		return go;
	}

	static GameObject Base<T>(string name) where T : BaseSpawner
	{
		// A base has 2000 health and a 500-point networked shield; the shield is what the spawner
		// reads below.
		GameObject go = Actor(name, CharacterStats.ActorType.Default, 0, 2000f, SearchableCharacter.SearchableCharacterType.Base, 500f);
		// Both boxes grow to 6 on each side, so their centre is 3 up.
		Stand(go.GetComponent<BoxCollider>(), new Vector3(6f, 6f, 6f));
		Stand(go.transform.Find("Hitbox").GetComponent<BoxCollider>(), new Vector3(6f, 6f, 6f));
		go.GetComponent<CharacterStats>().power = 0;
		// A speed of 0 keeps the base in place, and its aim turns only horizontally.
		Ai ai = AddAi(go, 0f, 25f);
		ai.rotateOnlyHorizontal = true;
		Transform platform = go.GetComponent<ComponentFinder>().weaponPlatformVertical;
		// The two turrets deal 15 and 30, at rates of 120 and 60, both up to 25 units.
		EnemyGun(platform, "Turret", 15f, 120f, 25f);
		EnemyGun(platform, "TurretHeavy", 30f, 60f, 25f);
		Build.Add<Light>("Beacon", go.transform).gameObject.AddComponent<LightBlink>();
		T spawner = go.AddComponent<T>();
		// This works only because Actor made a ForceFieldNetworked for the positive shieldHp
		// above.
		spawner.forceField = go.GetComponent<ComponentFinder>().forceField.GetComponent<ForceFieldNetworked>();
		spawner.respawnPositions = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			spawner.respawnPositions[i] = Build.Object("SpawnPoint" + i, go.transform).transform;
			// The spawn points sit 6 units behind, at x = -6, 0 and 6.
			spawner.respawnPositions[i].localPosition = new Vector3(-6f + 6f * i, 0f, -6f);
		}
		spawner.actorPrefabMedic = Prefabs.Get("EnemyMedic");
		// Each tier has a single prefab, EnemyT1 to EnemyT5, with the medic set apart.
		spawner.actorPrefabsTier1 = new[] { Prefabs.Get("EnemyT1") };
		spawner.actorPrefabsTier2 = new[] { Prefabs.Get("EnemyT2") };
		spawner.actorPrefabsTier3 = new[] { Prefabs.Get("EnemyT3") };
		spawner.actorPrefabsTier4 = new[] { Prefabs.Get("EnemyT4") };
		spawner.actorPrefabsTier5 = new[] { Prefabs.Get("EnemyT5") };
		return go;
	}

	static GameObject TrainingTarget()
	{
		// The target has 50 health, and its power is set to 1.
		GameObject go = Actor("TrainingTarget", CharacterStats.ActorType.Default, 0, 50f, SearchableCharacter.SearchableCharacterType.Default);
		go.GetComponent<CharacterStats>().power = 1;
		// The dummy strikes a random pose when it shows, through its animator's state machine.
		Animator dummy = Build.Add<Animator>("Dummy", go.transform);
		dummy.gameObject.AddComponent<RandomActionOnStart>().actionsCount = 3;
		RandomActionStateMachine actions = ScriptableObject.CreateInstance<RandomActionStateMachine>();
		// The count of 3 matches the RandomActionOnStart set just above.
		actions.actionsCount = 3;
		EngineHost.AddStateMachineBehaviour(dummy, actions);
		EngineHost.AddStateMachineBehaviour(dummy, ScriptableObject.CreateInstance<RandomAttackStateMachime>());
		return go;
	}

	static GameObject Drone(int id)
	{
		ItemStatsModel item = Data.Items.drones[id];
		// A drone's health is the item's armor alone, without the 100 base a mech gets.
		GameObject go = Actor("Drone" + id, CharacterStats.ActorType.Drone, id, item.armor, SearchableCharacter.SearchableCharacterType.Drone);
		go.GetComponent<CharacterStats>().power = 1;
		AddAi(go, item.speed, 20f, true);
		// NavMeshAgent is the child AddAi made for flyers, and it hovers starting at y 3.
		go.transform.Find("NavMeshAgent").gameObject.AddComponent<Hover>().startY = 3f;
		SpaceshipAnimationControl flight = go.AddComponent<SpaceshipAnimationControl>();
		// The body and the battle platform become the two platforms the flight control tilts.
		flight.krengenPlatform = go.GetComponent<ComponentFinder>().body;
		flight.tangagePlatform = go.GetComponent<ComponentFinder>().battlePlatform;
		Transform platform = go.GetComponent<ComponentFinder>().weaponPlatformVertical;
		// Drone 2 drops Dispenser prefabs at a rate of 4 within 20 units, with its barrel 2 below.
		// Drone 1 fires HackField and self-destructs after 30 s. Drone 0 shoots bullets using the
		// item's damage and fire rate.
		if (id == 2)
		{
			// The support drone drops dispensers by its team.
			ShooterDrone dropper = Build.Add<ShooterDrone>("DispenserDrop", platform);
			dropper.fireRate = 4f;
			dropper.distance = 20f;
			dropper.startAmmo = WeaponManager.UNLIMITED_AMMO;
			dropper.bulletPrefab = Prefabs.Get("Dispenser");
			Build.Object("BarrelEnd", dropper.transform).transform.localPosition = new Vector3(0f, -2f, 0f);
		}
		else if (id == 1)
		{
			// The hacker drone turns the enemies round it, for a lifetime.
			EnemyGun(platform, "HackGun", 0f, 6f, 20f).bulletPrefab = Prefabs.Get("HackField");
			go.AddComponent<DroneSelfDestrucor>().totalLifeTime = 30f;
		}
		else EnemyGun(platform, "DroneGun", item.damage, item.fireRate, 20f);
		CharacterCustomizer customizer = go.AddComponent<CharacterCustomizer>();
		// GetChild(0) is the BodyMesh made by Actor.
		customizer.renderers = new System.Collections.Generic.List<Transform> { go.GetComponent<ComponentFinder>().body.GetChild(0) };
		return go;
	}

	static GameObject Vehicle(int id)
	{
		ItemStatsModel item = Data.Items.vehicles[id];
		GameObject go = Actor("Vehicle" + id, CharacterStats.ActorType.Vehicle, id, item.armor, SearchableCharacter.SearchableCharacterType.Vehicle);
		ComponentFinder finder = go.GetComponent<ComponentFinder>();
		finder.cameraPositionController = Build.Add<CameraPositionController>("CameraPosition", finder.weaponPlatformHorizontal);
		// A vehicle starts with its Ai on and its PlayerController off, the reverse of Mech, which
		// also uses the item's speed.
		AddAi(go, item.speed, 25f);
		PlayerController controller = go.AddComponent<PlayerController>();
		controller.enabled = false;
		controller.moveSpeed = item.speed;
		controller.orbitalStrikes = new[] { Prefabs.Get("AirStrike"), Prefabs.Get("ArtStrike") };
		go.AddComponent<ActionsController>();
		go.AddComponent<AbilitiesManager>();
		// The vehicle's gun takes the item's damage, at a fixed rate of 300 up to 25 units.
		EnemyGun(finder.weaponPlatformVertical, "VehicleGun", item.damage, 300f, 25f);
		// The turret follows the aim, the tracks roll and the engine sounds.
		VehicleAnimationControl animation = Build.Add<VehicleAnimationControl>("Animation", finder.body);
		animation.lookAtObj = finder.factLookAt;
		// The turret chain is WeaponPlatform, which turns horizontally, then Tower, which turns
		// vertically, both under the Animation object.
		animation.towerHorizontal = Build.Object("WeaponPlatform", animation.transform).transform;
		animation.towerVertical = Build.Object("Tower", animation.towerHorizontal).transform;
		Build.Add<FreezeRotation>("TurretShadow", animation.towerHorizontal);
		finder.playerAnimationControl = animation;
		// The tracks are a MeshRenderer on the body, passed to TankTrackControl.
		go.AddComponent<TankTrackControl>().rend = Build.Add<MeshRenderer>("Tracks", finder.body);
		go.AddComponent<EngineSoundManager>().engineSound = go.AddComponent<AudioSource>();
		go.AddComponent<CameraPositionHelper>().cameraPosition = finder.cameraPositionController.transform;
		// A trigger sphere of radius 4 around the vehicle carries the ControlChangeSphere.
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
		// Id 0 is explosive with no lingering effect. Id 1 is fire, lasts 4 s and drops a
		// BurnZone. Id 2 is frost, lasts 4 s and shows the FrozenField when it hits.
		grenade.damageType = id == 1 ? Bullet.DamageType.Fire : id == 2 ? Bullet.DamageType.Frost : Bullet.DamageType.Explosive;
		grenade.effectTime = id == 0 ? 0f : 4f;
		if (id == 1) grenade.subBulletPrefab = Prefabs.Get("BurnZone");
		// Every grenade flies at 15 and blasts in a radius of 6, with damage taken from
		// Data.Items.grenades.
		grenade.bulletSpeed = 15f;
		grenade.explosionRadius = 6f;
		grenade.hitEffectPrefab = Prefabs.Get(id == 2 ? "FrozenField" : "ExplosionEffect");
		grenade.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
		grenade.bodyRenderer = grenade.gameObject.AddComponent<MeshRenderer>();
		// The body is not kinematic and uses gravity.
		Rigidbody rb = grenade.gameObject.AddComponent<Rigidbody>();
		rb.useGravity = true;
		return grenade.gameObject;
	}

	// The ultimate abilities: the orbital and nuclear strikes come down where the player aims, the
	// force field shields and hides the player, the healing field heals the team round it.
	static GameObject Ability(int id)
	{
		// All four abilities share these values: an ultimate costing 500 energy, with one charge,
		// 1 s activation, 0.5 s fire time, and cooldowns of 20 s and 30 s. The branches below set
		// the rest.
		AbilityActivatorShooter ability = Build.Add<AbilityActivatorShooter>("Ability" + id);
		ability.actionType = ActionsController.ActionType.Ultimate;
		ability.aimingType = AbilityActivator.AimingType.Simple;
		ability.energyPrice = 500;
		ability.activationTime = 1f;
		ability.fireTime = 0.5f;
		ability.startAmmo = 1;
		ability.regularCooldownTime = 20f;
		ability.regenCooldownTime = 30f;
		float damage = Data.Items.abilities[id].damage;
		// Ids 0 and 3 aim at a single point up to 40 away. The strike comes from a point 20 above
		// it, and the mortar fires AirStrike for id 0 and ArtStrike for id 3.
		if (id == 0 || id == 3)
		{
			ability.aimingType = AbilityActivator.AimingType.DirectionalSingle;
			ability.maxDistance = 40f;
			AbilityAimingEffect aim = Build.Add<AbilityAimingEffect>("AimingEffect", ability.transform);
			aim.upperPosition = Build.Object("UpperPosition", aim.transform).transform;
			aim.upperPosition.localPosition = new Vector3(0f, 20f, 0f);
			aim.hitPositionVertical = Build.Object("HitPositionVertical", aim.upperPosition).transform;
			Build.Object("SpawnPoint", aim.hitPositionVertical);
			ability.aimingEffect = aim.gameObject;
			ability.graphicsEffect = Build.Add<TargetingSystemEffect>("TargetingSystem", ability.transform).gameObject;
			ShooterMortarSimple mortar = Build.Add<ShooterMortarSimple>("Mortar", ability.transform);
			mortar.damage = damage;
			mortar.fireRate = 60f;
			mortar.bulletsAtOnce = 1;
			mortar.chaoticSpread = false;
			mortar.bulletPrefab = Prefabs.Get(id == 0 ? "AirStrike" : "ArtStrike");
			mortar.shellPrefab = Prefabs.Get("FakeRocket");
			Build.Object("BarrelEnd", mortar.transform);
			Build.Object("ShellOut", mortar.transform);
		}
		else if (id == 1)
		{
			// The projector's one shot puts up the shield, which hides its owner while it stands.
			ShooterBeam projector = Build.Add<ShooterBeam>("ShieldProjector", ability.transform);
			// Id 1 is the shield projector. Its static shot is a ForceFieldSimple on layer 21
			// lasting 6 s, with an invisibility field that also lasts 6 s.
			projector.fireRate = 6f;
			ForceFieldSimple shield = Build.Add<ForceFieldSimple>("ForceField", projector.transform, false);
			shield.gameObject.layer = 21;
			shield.totalLifeTime = 6f;
			shield.gameObject.AddComponent<SphereCollider>().radius = 4f;
			shield.gameObject.AddComponent<MeshRenderer>();
			InvisibilityField cloak = Build.Add<InvisibilityField>("Invisibility", shield.transform);
			cloak.invisibleMaterial = new Material { name = "Invisible" };
			cloak.totalLifeTime = 6f;
			projector.bulletStatic = shield.gameObject;
		}
		else
		{
			// Id 2 falls to this branch: it drops a HealingField within 10 units.
			ShooterBullet healer = Build.Add<ShooterBullet>("Healer", ability.transform);
			healer.fireRate = 60f;
			healer.distance = 10f;
			healer.bulletsAtOnce = 1;
			healer.bulletPrefab = Prefabs.Get("HealingField");
			Build.Object("BarrelEnd", healer.transform);
		}
		return ability.gameObject;
	}

	static GameObject BulletFast(string name, Bullet.DamageType type)
	{
		BulletFast bullet = Build.Add<BulletFast>(name);
		bullet.damageType = type;
		bullet.effectTime = EffectTime(type);
		// Fast bullets travel at 300 up to 100 units, and their effect time comes from EffectTime.
		bullet.bulletSpeed = 300f;
		bullet.shootDistance = 100f;
		bullet.hitEffectPrefab = Prefabs.Get("HitEffect");
		bullet.fakeBullet = Build.Object("FakeBullet", bullet.transform).transform;
		bullet.fakeBullet.gameObject.AddComponent<MeshRenderer>();
		return bullet.gameObject;
	}

	/// <summary>
	/// Rockets and smart rockets fly at 40 and blast in a radius of 5. They use a small trigger
	/// sphere on a kinematic body.
	/// </summary>
	static T Rocket<T>(string name, Bullet.DamageType type) where T : BulletSlow
	{
		T rocket = Build.Add<T>(name);
		rocket.damageType = type;
		rocket.effectTime = EffectTime(type);
		rocket.bulletSpeed = 40f;
		rocket.explosionRadius = 5f;
		rocket.shootDistance = 100f;
		rocket.hitEffectPrefab = Prefabs.Get("ExplosionEffect");
		SphereCollider collider = rocket.gameObject.AddComponent<SphereCollider>();
		collider.radius = 0.3f;
		collider.isTrigger = true;
		rocket.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return rocket;
	}

	static GameObject ExplosionEffect()
	{
		HitEffect effect = Build.Add<HitEffect>("ExplosionEffect");
		// The camera shakes with force 1, against 3 for the nuclear explosion.
		effect.cameraShakeForce = 1f;
		effect.gameObject.AddComponent<UnityStandardAssets.Effects.ParticleSystemMultiplier>();
		effect.gameObject.AddComponent<UnityStandardAssets.Effects.ExplosionPhysicsForce>();
		return effect.gameObject;
	}

	static GameObject NuclearExplosion()
	{
		NuclearExplosionEffect effect = Build.Add<NuclearExplosionEffect>("NuclearExplosion");
		effect.maxLifeTime = 4f;
		effect.cameraShakeForce = 3f;
		effect.mushroomHead = Build.Object("MushroomHead", effect.transform).transform;
		Build.Add<Light>("Flash", effect.transform);
		return effect.gameObject;
	}

	// A shell that falls and blows up where it lands.
	static GameObject NukeShell()
	{
		// The nuke shell starts at a velocity of 30 and falls under gravity. It goes off on any
		// collision in an explosive blast of radius 8, showing the NuclearExplosion; its damage is
		// not set here.
		BulletSlowNetworked shell = Build.Add<BulletSlowNetworked>("NukeShell");
		shell.gameObject.AddComponent<PhotonView>();
		shell.gameObject.AddComponent<NetworkAgentBullet>();
		shell.damageType = Bullet.DamageType.Explosive;
		shell.explosionRadius = 8f;
		shell.startVelocity = 30f;
		shell.detonationBehaviour = BulletSlowNetworked.DetonationBehaviour.DetonateAnyCollision;
		shell.hitEffectPrefab = Prefabs.Get("NuclearExplosion");
		shell.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
		shell.bodyRenderer = shell.gameObject.AddComponent<MeshRenderer>();
		shell.gameObject.AddComponent<Rigidbody>().useGravity = true;
		return shell.gameObject;
	}

	// The orbital strikes: a line of blasts along its path, and shells on three points.
	static GameObject AirStrike()
	{
		// The air strike moves at 8 for up to 3 s, setting off StrikeExplosion blasts for 60
		// damage, and is removed 1 s after that.
		BulletAirStrike strike = Build.Add<BulletAirStrike>("AirStrike");
		strike.gameObject.AddComponent<PhotonView>();
		strike.subBulletPrefab = Prefabs.Get("StrikeExplosion");
		strike.upperHitPosition = Build.Object("UpperHitPosition", strike.transform).transform;
		strike.damage = 60f;
		strike.bulletSpeed = 8f;
		strike.maxLifeTime = 3f;
		strike.timeBeforeDestroy = 1f;
		return strike.gameObject;
	}

	static GameObject ArtStrike()
	{
		BulletArtStrike strike = Build.Add<BulletArtStrike>("ArtStrike");
		strike.gameObject.AddComponent<PhotonView>();
		// The strike sends NukeShell prefabs at 150 damage, 0.5 s apart, to three points at x =
		// -5, 0 and 5.
		strike.subBulletPrefab = Prefabs.Get("NukeShell");
		strike.damage = 150f;
		strike.timeBetweenHits = 0.5f;
		strike.hitPositions = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			strike.hitPositions[i] = Build.Object("HitPosition" + i, strike.transform).transform;
			strike.hitPositions[i].localPosition = new Vector3(-5f + 5f * i, 0f, 0f);
		}
		return strike.gameObject;
	}

	// A support drone's drop: it heals its team round it for a while, then breaks down.
	static GameObject Dispenser()
	{
		GameObject go = Build.Object("Dispenser");
		go.AddComponent<PhotonView>();
		go.AddComponent<BoxCollider>();
		// The dispenser gets a ComponentFinder with only a battle platform, not Actor's full
		// layout.
		go.AddComponent<ComponentFinder>().battlePlatform = Build.Object("BattlePlatform", go.transform).transform;
		CharacterStats stats = go.AddComponent<CharacterStats>();
		stats.actorType = CharacterStats.ActorType.Default;
		// It is a Building with 50 health that can take damage. It acts within radius 8 for 15 s,
		// with a tick power of 10 and a maximum tick time of 1.
		stats.maxHealth = stats.currentHealth = 50f;
		stats.searchableCharacterType = SearchableCharacter.SearchableCharacterType.Building;
		go.AddComponent<DamageReciever>();
		go.AddComponent<NetworkAgent>();
		Dispencer dispencer = go.AddComponent<Dispencer>();
		dispencer.radius = 8f;
		dispencer.totalLifeTime = 15f;
		dispencer.maxTickTime = 1f;
		dispencer.tickPower = 10f;
		return go;
	}

	static GameObject Bonus(global::Bonus.Bonus_type type)
	{
		Bonus bonus = Build.Add<Bonus>("Bonus_" + type);
		bonus.bonus_type = type;
		// Currency is worth 1 and every other bonus 100.
		bonus.bonusValue = type == global::Bonus.Bonus_type.currency ? 1 : 100;
		bonus.gameObject.AddComponent<PhotonView>();
		bonus.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		// The pickup is a 2-radius trigger around a small solid box on a body that is not
		// kinematic. The model child hovers and rotates.
		SphereCollider pickup = Build.Add<SphereCollider>("Pickup", bonus.transform);
		pickup.isTrigger = true;
		pickup.radius = 2f;
		bonus.gameObject.AddComponent<Rigidbody>();
		Transform model = Build.Add<LocalHover>("Model", bonus.transform).transform;
		model.gameObject.AddComponent<Rotate>();
		Build.Add<MeshRenderer>("Mesh", model);
		return bonus.gameObject;
	}

	// A body takes on the paint of a mech or drone, so it carries a CharacterCustomizer.
	static GameObject DeadBody(string name)
	{
		DeadBodyLifetime body = Build.Add<DeadBodyLifetime>(name);
		MeshRenderer mesh = Build.Add<MeshRenderer>("Mesh", body.transform);
		body.gameObject.AddComponent<CharacterCustomizer>().renderers = new System.Collections.Generic.List<Transform> { mesh.transform };
		MonsterCustomizer monster = body.gameObject.AddComponent<MonsterCustomizer>();
		monster.renderers1.Add(mesh);
		monster.deadBodyTransform = mesh.transform;
		// The body's collider is disabled and its rigidbody kinematic.
		body.gameObject.AddComponent<BoxCollider>().enabled = false;
		body.rootRigidbody = body.gameObject.AddComponent<Rigidbody>();
		body.rootRigidbody.isKinematic = true;
		return body.gameObject;
	}

	static GameObject HealthBar()
	{
		// The bar carries a slider, a slider image, a name text and a chat icon.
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
		// Besides the killer and killed texts, the row's message is a plain child object.
		row.messageTextGo = Build.Object("Message", row.transform);
		row.killerText = Build.Text("KillerText", row.transform);
		row.killedText = Build.Text("KilledText", row.transform);
		return row.gameObject;
	}

	static GameObject ScoreRow()
	{
		ScoreRow row = Build.Add<ScoreRow>("ScoreRow");
		// The row's background Image sits on the row's root, and its texts and rank picture are
		// children.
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
		// A chat row holds the sender's name, the message text and an image.
		row.senderNameText = Build.Text("SenderName", row.transform);
		row.messageText = Build.Text("MessageText", row.transform);
		row.messageImage = Build.Image("MessageImage", row.transform);
		return row.gameObject;
	}
}
