/*
 * Tracks a combat actor's health and per-type damage resistance, turns hits and heals into health
 * changes, and handles death visuals, health bars and regeneration. Awake caches sibling
 * components and records the authored max health. SetSearhableCharacter must run once the
 * NetworkAgent exists: it registers the actor in the shared searchable list, scales health once
 * and attaches a bar. Every change goes through UpdateHealth, which on the controlling client
 * applies, clamps and publishes it; other clients copy the networked values. For the local player
 * a session-keyed encrypted check value is compared on each change, and a mismatch disconnects
 * from Photon.
 */
using Assets.Scripts.Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CharacterStats : MonoBehaviour
{
    /// <summary>
    /// Raised from UpdateHealth with the absolute whole-number loss when the locally controlled
    /// player is damaged outside demo mode.
    /// </summary>
    public static event HitCameraShake OnHitCameraShake;

    /// <summary>
    /// Raised by TakeDamage only when the hitter id equals the local PlayerSpawner.PlayerId and the
    /// scaled damage is positive.
    /// </summary>
    public static event DamageRecievedEvent OnDamageReceived;

    /// <summary>
    /// Raised by CharacterDeath for the locally controlled player.
    /// </summary>
    public static event PlayerDestroyed OnPlayerDestroyed;

    /// <summary>
    /// Raised by CharacterDeath with the base's team id when a Base-type actor dies.
    /// </summary>
    public static event BaseDestroyed OnBaseDestroyed;

    /// <summary>
    /// Shared by all instances: entries are added in SetSearhableCharacter, removed in OnDisable
    /// and cleared on application quit.
    /// </summary>
    public static List<SearchableCharacter> searhableCharacters = new List<SearchableCharacter>();

    public enum ActorType
    {
        Default = 0,
        Character,
        Drone,
        Vehicle,
    }

    /// <summary>
    /// Vehicle is the only value tested here, and it makes both TakeHealth overloads do nothing.
    /// </summary>
    public ActorType actorType;

    public SearchableCharacter.SearchableCharacterType searchableCharacterType;

    public int actorId;
    /// <summary>
    /// Feeds GetRewardScore and the searchable entry; zero yields no reward.
    /// </summary>
    public int power = 1;

    public float maxHealth;
    public float currentHealth;

    /// <summary>
    /// Fraction of maxHealth restored per regeneration tick; RegenCor only starts on enable when
    /// this is positive.
    /// </summary>
    public float regenRate;
    /// <summary>
    /// Seconds of accumulated frame time between regeneration ticks.
    /// </summary>
    public float regenCooldown;

    [Space(10)]

    public float damageCoeffBallistic = 1;
    public float damageCoeffFire = 1;
    public float damageCoeffFrost = 1;
    public float damageCoeffArmorPiercing = 1;
    public float damageCoeffExplosive = 1;
    public float damageCoeffAcid = 1;
    public float damageCoeffElecticity = 1;

    public float damageCoeffHealing = 1;
    private int hitAnimId;
    private bool hitAnimRunning;

    /// <summary>
    /// Starts true so an actor without a NetworkAgent counts as locally controlled; Start and
    /// CheckLocalControl refresh it.
    /// </summary>
    private bool localControl = true;

    private Transform healthBarPosition;

    /// <summary>
    /// Id of the last hitter, handed to NetworkAgent.Destroy when health reaches zero.
    /// </summary>
    private int lastHitterId = 0;
    private int damageTypeId;

    private float damageCoeffResult;
    private float damageCoeffArmor;

    public GameObject deathEffectPrefab;
    public GameObject deadBodyPrefab;
    public GameObject spownEffect;
    public GameObject healthBarPrefab;

    /// <summary>
    /// Authored max health captured in Awake before any scaling, so correctedMaxHealth always
    /// scales from this value.
    /// </summary>
    private float initialMaxHealth;

    [Space(10)]

    public Animator hitAnimator;

    private float correctedMaxHealth;

    private float tempFloat;

    private float resultEffectPower;

    GameObject go;
    DeadBodyLifetime deadBodyHelper;

    /// <summary>
    /// Encrypted text of current plus max health keyed by the session id; SetAlive and
    /// LoadHealthState seed it and UpdateHealth checks and rewrites it for the local player.
    /// </summary>
    string playerStateData;

    bool demoMode;

    /// <summary>
    /// Set on death or at zero health so TakeDamage ignores further hits; SetAlive clears it.
    /// </summary>
    bool deathAnim;

    bool repaired;

    bool canTakeDamage = false;

    bool isPlayer = false;

    bool activateBulletEffect;

    /// <summary>
    /// True while the base-under-attack cooldown runs, limiting that notification to one per seven
    /// seconds.
    /// </summary>
    bool baseAttackedWarningCorRunning;
    /// <summary>
    /// Set by UpdateHealth when a local player heal lands below max health; TakeHealth(float)
    /// returns it.
    /// </summary>
    bool healthBonusRecieved;

    bool dataMatching;

    Bullet deathEffectBullet;
    HealthSlider healthSlider;

    Vector3 hitPointPosition;

    Vector3 stopForceVector;

    Transform transf;
    Transform battlePlatform;
    Transform weaponPlatform, deadWeaponPlatform;
    Transform forceField;
    Transform healthField;

    Vector3 lastPos;
    Quaternion lastRot;

    GameManager gameManager;
    NetworkAgent networkAgent;

    MonsterCustomizer monsterCustomizer;
    SpecialBulletEffectApplyer specialBulletEffectApplyer;
    SearchableCharacter mySearchableCharacter;
    PlayerController playerController;

    Coroutine HitCooldownCor;
    
    private void Awake()
    {
        FindElements();
    }

    public HealthSlider HealthSlider
    {
        get
        {
            return healthSlider;
        }
    }

    public float CorrectedMaxHealth
    {
        get
        {
            return correctedMaxHealth;
        }
    }

    /// <summary>
    /// Runs after Awake found the NetworkAgent, so control ownership can be read here; without one
    /// the actor stays locally controlled.
    /// </summary>
    void Start()
    {
        if (networkAgent != null)
        {
            localControl = networkAgent.LocalControl;
        }
        else
        {
            localControl = true;
        }

        demoMode = ObjectFinder.GetDemoMode();

        if (deathEffectPrefab != null)
        {
            deathEffectBullet = deathEffectPrefab.GetComponent<Bullet>();
        }
    }

    bool settedAlive;

    /// <summary>
    /// Pools one dead body and one death effect so CharacterDeath can Spawn them, shows the spawn
    /// effect two frames later, and starts regeneration only if regenRate is positive at this
    /// moment.
    /// </summary>
    void OnEnable()
    {
        if (deadBodyPrefab != null)
        {
            deadBodyPrefab.CreatePool(1);
        }

        if (deathEffectPrefab != null)
        {
            deathEffectPrefab.CreatePool(1);
        }

        StartCoroutine(showSpownEffect());

        if (regenRate > 0)
        {
            StartCoroutine(RegenCor());
        }
    }

    /// <summary>
    /// Players are worth a flat 2000 unless power is zero; others earn 100 per power level, e.g.
    /// power 3 gives 100 + 2 * 100 = 300.
    /// </summary>
    public int GetRewardScore()
    {
        if (power == 0)
        {
            return 0;
        }

        if (isPlayer)
        {
            return 2000;
        }

        return 100 + (power - 1) * 100;
    }

    /// <summary>
    /// Reads team, player and view ids from the NetworkAgent. The first call adds a
    /// SearchableCharacter and registers it in the shared list; later calls only refresh its team
    /// and player ids. Health scaling happens once per component, while the bar is rebuilt on every
    /// call.
    /// </summary>
    public void SetSearhableCharacter()
    {
        // An enabled PlayerController overrides the authored type with Player before the entry is
        // created.
        if (playerController != null && playerController.enabled)
        {
            searchableCharacterType = SearchableCharacter.SearchableCharacterType.Player;
        }

        if (mySearchableCharacter == null)
        {
            if (networkAgent == null)
            {
                networkAgent = transform.GetComponent<NetworkAgent>();
            }

            mySearchableCharacter = gameObject.AddComponent<SearchableCharacter>();

            mySearchableCharacter.SetSearchableCharacter(
                transform,
                power,
                networkAgent.TeamId,
                networkAgent.PlayerId,
                networkAgent.photonView.viewID,
                searchableCharacterType,
                this
                );

            searhableCharacters.Add(mySearchableCharacter);
        }
        else
        {
            mySearchableCharacter.scTeamId = networkAgent.TeamId;
            mySearchableCharacter.scPlayerId = networkAgent.PlayerId;
        }

        if (!settedAlive)
        {
            // When TeamId equals -777 on an actor without a BaseSpawner, health grows with the
            // player count: each extra player adds 0.4, or 0.33 for a Boss, so three players give
            // a normal actor 1 + 2 * 0.4 = 1.8.
            if (networkAgent.TeamId == -777 && GetComponent<BaseSpawner>() == null)
            {
                var playersCount = NetworkScoreManager.PlayersCount;
                var healthPerExtraPlayer = searchableCharacterType == SearchableCharacter.SearchableCharacterType.Boss ? 0.33f : 0.4f;
                SetAlive(1 + (playersCount - 1) * healthPerExtraPlayer);
            }
            else
            {
                SetAlive(1);
            }

            settedAlive = true;
        }

        GetHealthSlider();
    }

    /// <summary>
    /// Sets the actor's type through the customizer and gives Fire or Frost types 0.75 resistance
    /// to their own damage; other types keep their coefficients.
    /// </summary>
    public void SetDamageType(int _damageType)
    {
        if (monsterCustomizer != null)
        {
            monsterCustomizer.SetMonsterType(_damageType);
        }

        switch ((Bullet.DamageType) _damageType)
        {
            case Bullet.DamageType.Ballistic:
                break;

            case Bullet.DamageType.Fire:
                damageCoeffFire = 0.75f;
                break;

            case Bullet.DamageType.Frost:
                damageCoeffFrost = 0.75f;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Discards any existing bar, then takes the shared ally or enemy slider for bases, the HUD
    /// slider for the local active player, or otherwise a new bar from the prefab at the health bar
    /// position, skipped in demo mode. The bar is filled without being shown.
    /// </summary>
    public void GetHealthSlider()
    {
        if (healthSlider != null)
        {
            healthSlider.DestroyHealthSlider();
            healthSlider = null;
        }

        if (searchableCharacterType == SearchableCharacter.SearchableCharacterType.Base)
        {
            // Matching the local team picks the ally slider, anything else the enemy one.
            bool teamA = networkAgent.TeamId == PlayerSpawner.TeamId;

            healthSlider = teamA ? ObjectFinder.GetAllyHealthSlidery() : ObjectFinder.GetEnemyBaseHealthSlider();
            LocalisationManager.Initialise(healthSlider.gameObject);

            if (PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.Defence)
            {
                healthSlider.SetSliderDirection(true);
            }
        }
        else if (isPlayer && networkAgent.LocalControl && playerController.isActiveAndEnabled)
        {
            healthSlider = ObjectFinder.GetHealthSlider();
        }
        else
        {
            if (healthBarPrefab != null && !demoMode)
            {
                // Only players carry a nickname on their bar.
                string nickName = isPlayer ? networkAgent.PlayerName() : null;

                bool teamA = networkAgent.TeamId == PlayerSpawner.TeamId;
                bool myPlayer = networkAgent.PlayerId == PlayerSpawner.PlayerId;

                GameObject go = Instantiate(healthBarPrefab);

                healthSlider = go.GetComponent<HealthSlider>();

                healthSlider.Initialize(healthBarPosition, nickName, isPlayer, teamA, myPlayer);
            }
        }

        UpdateHealthSliders(false);
    }

    /// <summary>
    /// Refreshes the existing bar's player and team flags from the current ids without rebuilding
    /// it; does nothing without a bar.
    /// </summary>
    public void ReInitializeHealthSlider()
    {
        if (healthSlider != null)
        {
            bool teamA = networkAgent.TeamId == PlayerSpawner.TeamId;
            bool myPlayer = networkAgent.PlayerId == PlayerSpawner.PlayerId;

            healthSlider.UpdateProps(isPlayer, teamA, myPlayer);
        }
    }

    public SearchableCharacter MySearchableCharacter
    {
        get
        {
            return mySearchableCharacter;
        }
    }

    /// <summary>
    /// Waits two frames, then spawns the effect at the actor's position and parents it so it
    /// follows the actor.
    /// </summary>
    IEnumerator showSpownEffect()
    {
        yield return null;
        yield return null;

        if (spownEffect != null)
        {
            GameObject go = spownEffect.Spawn(transform.position, Quaternion.identity);
            go.transform.SetParent(transform);
        }
    }

    /// <summary>
    /// Accumulates frame time and, once it exceeds regenCooldown, heals maxHealth * regenRate, e.g.
    /// 200 * 0.05 = 10 per tick, truncated to a whole number by UpdateHealth. Runs until the object
    /// is disabled.
    /// </summary>
    IEnumerator RegenCor()
    {
        var regenTime = 0.0f;

        while (true)
        {
            regenTime += Time.deltaTime;

            yield return null;

            if (regenTime > regenCooldown)
            {
                regenTime = 0;
                UpdateHealth(maxHealth * regenRate);
            }
        }
    }

    /// <summary>
    /// Scales a hit by the resistance for its type and by the caller's coefficient, then subtracts
    /// it through UpdateHealth: 40 Ballistic damage with coefficient 0.5 and damageCoeffBallistic 1
    /// removes 20 health. Fire, Frost and Healing can also start a special effect, but only when
    /// the resistance is at least 1 and the effect power is positive.
    /// </summary>
    public void TakeDamage(Bullet.DamageType _damageType,
                           float _damage,
                           float _damageCoeffDr,
                           Vector3 _hitPoint,
                           Vector3 _stopForceVector,
                           float _effectPowerCoeff = 0,
                           float _effectTime = 0,
                           int _playerId = -777
                           )
    {
        if (deathAnim)
        {
            return;
        }

        // Reset on every hit, since only some branches turn it on.
        activateBulletEffect = false;

        hitPointPosition = _hitPoint;
        stopForceVector = _stopForceVector;

        lastHitterId = _playerId;
        damageTypeId = (int)_damageType;

        // Every type except Fire passes the caller's effect coefficient through unchanged.
        resultEffectPower = _effectPowerCoeff;

        if (damageTypeId == (int)Bullet.DamageType.Ballistic)
        {
            damageCoeffArmor = damageCoeffBallistic;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Fire)
        {
            damageCoeffArmor = damageCoeffFire;
            activateBulletEffect = true;

            // Fire effect power uses the unscaled damage: 40 damage, resistance 1 and coefficient
            // 0.5 give power 20, whatever _damageCoeffDr is.
            resultEffectPower = _damage * damageCoeffArmor * _effectPowerCoeff;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Frost)
        {
            damageCoeffArmor = damageCoeffFrost;

            activateBulletEffect = true;
        }
        else if (damageTypeId == (int)Bullet.DamageType.ArmorPiercing)
        {
            damageCoeffArmor = damageCoeffArmorPiercing;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Explosive)
        {
            damageCoeffArmor = damageCoeffExplosive;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Acid)
        {
            damageCoeffArmor = damageCoeffAcid;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Electicity)
        {
            damageCoeffArmor = damageCoeffElecticity;
        }
        else if (damageTypeId == (int)Bullet.DamageType.Healing)
        {
            damageCoeffArmor = damageCoeffHealing;

            activateBulletEffect = true;
        }

        damageCoeffResult = _damageCoeffDr * damageCoeffArmor;

        _damage *= damageCoeffResult;

        UpdateHealth(-_damage);

        if (activateBulletEffect && damageCoeffArmor >= 1 && specialBulletEffectApplyer != null && resultEffectPower > 0)
        {
            specialBulletEffectApplyer.ApplyEffect(_damageType, resultEffectPower, _effectTime, _playerId);
        }

        if (_playerId == PlayerSpawner.PlayerId && _damage > 0 && OnDamageReceived != null)
        {
            OnDamageReceived(_damage, damageCoeffResult);
        }
    }

    /// <summary>
    /// Heals a fifth of max health, e.g. 40 of 200, then switches the health field off and on so
    /// its components are enabled again. Vehicles get nothing.
    /// </summary>
    public void TakeHealth()
    {
        if (actorType == ActorType.Vehicle)
        {
            return;
        }

        UpdateHealth(maxHealth / 5);

        if (healthField != null)
        {
            healthField.gameObject.SetActive(false);
            healthField.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns false without healing on non-controlling clients and for vehicles; otherwise returns
    /// healthBonusRecieved, which UpdateHealth only sets for the local player outside demo mode, so
    /// other actors get the last stored value.
    /// </summary>
    public bool TakeHealth(float health)
    {
        if (!localControl)
        {
            return false;
        }

        if (actorType == ActorType.Vehicle)
        {
            return false;
        }

        UpdateHealth(health);

        return healthBonusRecieved;
    }

    /// <summary>
    /// Adds a full maxHealth, which UpdateHealth clamps, so the actor ends at full health.
    /// </summary>
    public void Repair()
    {
        UpdateHealth(maxHealth);

        if (healthField != null)
        {
            healthField.gameObject.SetActive(false);
            healthField.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fraction of health left, e.g. 50 of 200 gives 0.25.
    /// </summary>
    public float getHealth()
    {
        return currentHealth / maxHealth;
    }

    public void TurnOnForceField()
    {
        if (forceField != null)
        {
            forceField.GetComponent<ForceField>().RechargeForceField();
        }

        ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.BonusBlue);
    }

    /// <summary>
    /// Marks the actor dead and spawns the death visuals from its last pose. The effect's position
    /// takes x and z from the actor and height from the last hit point, falling back to the actor's
    /// own position when no hit was recorded.
    /// </summary>
    public void CharacterDeath()
    {
        deathAnim = true;

        transf = gameObject.transform;
        lastPos = transf.position;
        lastRot = transf.rotation;

        if (hitPointPosition == Vector3.zero)
        {
            hitPointPosition = lastPos;
        }

        Vector3 deathPos = new Vector3(lastPos.x, hitPointPosition.y, lastPos.z);

        // The body's rotation follows the weapon platform when there is one, otherwise the battle
        // platform.
        if (weaponPlatform != null)
        {
            lastRot = weaponPlatform.rotation;
        }
        else
        {
            lastRot = battlePlatform.rotation;
        }

        if (deathEffectPrefab != null)
        {
            go = deathEffectPrefab.Spawn(deathPos);

            // The death effect carries this actor's player and team ids when its prefab has a
            // Bullet.
            if (deathEffectBullet != null)
            {
                go.GetComponent<Bullet>().SetBullet(networkAgent.PlayerId, networkAgent.TeamId, 0, 0, -1);
            }
        }

        if (deadBodyPrefab != null)
        {
            go = deadBodyPrefab.Spawn(lastPos, lastRot);

            deadBodyHelper = go.GetComponent<DeadBodyLifetime>();

            if (deadBodyHelper != null)
            {
                // Hands the last hit's stop force to the spawned body.
                deadBodyHelper.Initialize(stopForceVector);
            }

            if (monsterCustomizer != null)
            {
                MonsterCustomizer deadMonsterCustomizer = go.GetComponent<MonsterCustomizer>();

                if (deadMonsterCustomizer != null)
                {
                    deadMonsterCustomizer.SetDeadBody(monsterCustomizer.deadBodyMaterial, monsterCustomizer.deadBodySize);
                }
            }

            var cc = GetComponent<CharacterCustomizer>();

            if (cc != null)
            {
                CharacterCustomizer charCustomizer = go.GetComponent<CharacterCustomizer>();
                charCustomizer.ChangeMaterialsSimple(cc.DefaultMaterialMesh);
            }
        }

        if (isPlayer && networkAgent.LocalControl)
        {
            OnPlayerDestroyed();

            GameCamera.ShowDeathEffect(lastPos);
        }

        if (searchableCharacterType == SearchableCharacter.SearchableCharacterType.Base)
        {
            if (OnBaseDestroyed != null)
            {
                OnBaseDestroyed(networkAgent.TeamId);
            }
        }
    }

    /// <summary>
    /// A nonzero change is applied; zero resyncs from the NetworkAgent. The change is truncated
    /// toward zero first, so -12.7 becomes -12 and -0.6 becomes 0 while still taking this branch.
    /// Only the controlling client applies it, clamped at maxHealth but not at zero; others copy
    /// networked health. Afterwards the bar is shown, and health at or below zero calls
    /// NetworkAgent.Destroy with the last hitter.
    /// </summary>
    public void UpdateHealth(float healthChange = 0)
    {
        if (healthChange != 0)
        {
            healthChange = (int)healthChange;

            if (networkAgent.LocalControl)
            {
                if (!demoMode && isPlayer)
                {
                    if (healthChange < 0)
                    {
                        ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.DamageForward);
                        OnHitCameraShake(Mathf.Abs(healthChange));
                    }
                    else
                    {
                        // A heal counts as received only if health was below max before it.
                        healthBonusRecieved = false;

                        if (currentHealth < maxHealth)
                        {
                            ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.Heal);
                            healthBonusRecieved = true;
                        }
                    }
                }

                if (isPlayer)
                {
                    // The stored value must equal current plus max health before the change, e.g.
                    // 150 of 200 must match 350; after a loss of 20 it is rewritten as 330, while
                    // a mismatch disconnects instead.
                    tempFloat = float.Parse(B64X.Decrypt(playerStateData, SceneLoader.SessionId));
                    dataMatching = tempFloat == currentHealth + maxHealth;
                }

                currentHealth += healthChange;

                if (currentHealth > maxHealth)
                {
                    currentHealth = maxHealth;
                }

                if (networkAgent != null)
                {
                    networkAgent.CurrentHealth = currentHealth;
                    networkAgent.MaxHealth = maxHealth;
                }

                if (isPlayer)
                {
                    if (dataMatching)
                    {
                        playerStateData = B64X.Encrypt((currentHealth + maxHealth).ToString(), SceneLoader.SessionId);
                    }
                    else
                    {
                        PhotonNetwork.Disconnect();
                    }
                }
            }
            else
            {
                currentHealth = networkAgent.CurrentHealth;
                maxHealth = networkAgent.MaxHealth;
            }

            // Zero or negative changes start the hit animation, at most once per two seconds.
            if (healthChange <= 0 && hitAnimator != null && !hitAnimRunning)
            {
                HitCooldownCor = StartCoroutine(HitCooldownCoroutine());
            }

            if(searchableCharacterType == SearchableCharacter.SearchableCharacterType.Base)
            {
                // Only a base on the local team warns, and only when it loses health.
                if(healthChange < 0 && !baseAttackedWarningCorRunning && networkAgent.TeamId == PlayerSpawner.TeamId)
                {
                    StartCoroutine(BaseAttackedMessageCdCor());
                }
            }
        }
        else
        {
            currentHealth = networkAgent.CurrentHealth;
            maxHealth = networkAgent.MaxHealth;
        }

        UpdateHealthSliders(true);

        if (currentHealth <= 0)
        {
            deathAnim = true;

            if (networkAgent != null)
            {
                networkAgent.Destroy(lastHitterId);
            }
        }
    }

    /// <summary>
    /// Fires the "Hit" trigger and holds hitAnimRunning for two seconds of frame time so further
    /// hits don't retrigger it.
    /// </summary>
    IEnumerator HitCooldownCoroutine()
    {
        hitAnimRunning = true;

        var cdTime = 0.0f;

        hitAnimator.SetTrigger(hitAnimId);

        while (cdTime < 2)
        {
            cdTime += Time.deltaTime;
            yield return null;
        }

        hitAnimRunning = false;
    }

    /// <summary>
    /// Shows the base-under-attack notification, then blocks repeats for seven seconds of frame
    /// time.
    /// </summary>
    IEnumerator BaseAttackedMessageCdCor()
    {
        baseAttackedWarningCorRunning = true;

        NotificationsManager.ShowNotification(NotificationsManager.NotificationType.BaseIsUnderAttack);

        var cdTime = 0.0f;
        var maxCdTime = 7.0f;

        while (cdTime < maxCdTime)
        {
            cdTime += Time.deltaTime;
            yield return null;
        }

        baseAttackedWarningCorRunning = false;
    }

    /// <summary>
    /// Stores current health under the key LoadHealthState reads.
    /// </summary>
    public void SaveHealthState()
    {
        PlayerPrefs.SetFloat("TempPlayerHealth", currentHealth);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores health saved by SaveHealthState, publishes it and resyncs through UpdateHealth(0).
    /// With no saved value PlayerPrefs yields 0, so that resync destroys the actor.
    /// </summary>
    public void LoadHealthState()
    {
        currentHealth = PlayerPrefs.GetFloat("TempPlayerHealth");
        networkAgent.CurrentHealth = currentHealth;
        if (isPlayer && networkAgent.LocalControl)
        {
            // The value UpdateHealth checks follows the loaded health.
            playerStateData = B64X.Encrypt((currentHealth + maxHealth).ToString(), SceneLoader.SessionId);
        }

        UpdateHealth(0);
    }

    /// <summary>
    /// Passes false when values are set silently and true after a health change.
    /// </summary>
    void UpdateHealthSliders(bool show)
    {
        if (healthSlider != null)
        {
            healthSlider.SetValue(show, currentHealth, maxHealth);
        }
    }

    public GameObject getDeadBodyPrefab()
    {
        return deadBodyPrefab;
    }

    /// <summary>
    /// Rounds up correctedMaxHealth scaled from the authored value and maxHealth scaled from its
    /// current value, then refills health. The controlling client publishes both; other clients
    /// keep the networked current health when it is above zero. Clears the death flag and reseeds
    /// the encrypted check for the local player.
    /// </summary>
    public void SetAlive(float coeff)
    {
        correctedMaxHealth = (int)Mathf.Ceil(initialMaxHealth * coeff);
        maxHealth = (int)Mathf.Ceil(maxHealth * coeff);
 
        currentHealth = maxHealth;

        if (networkAgent != null)
        {
            if (localControl)
            {
                networkAgent.CurrentHealth = currentHealth;
                networkAgent.MaxHealth = maxHealth;
            }
            else
            {
                if (networkAgent.CurrentHealth > 0)
                {
                    currentHealth = networkAgent.CurrentHealth;
                }
            }
        }

        UpdateHealthSliders(false);
        deathAnim = false;

        if (isPlayer && networkAgent.LocalControl)
        {
            playerStateData = B64X.Encrypt((currentHealth + maxHealth).ToString(), SceneLoader.SessionId);
        }
    }

    /// <summary>
    /// The empty catch lets coroutine cleanup still run if removing the entry or the bar throws,
    /// e.g. when there is no bar.
    /// </summary>
    private void OnDisable()
    {
        try
        {
            searhableCharacters.Remove(mySearchableCharacter);
            Destroy(mySearchableCharacter);

            healthSlider.DestroyHealthSlider();
        }
        catch
        {

        }

        if (HitCooldownCor != null)
        {
            StopCoroutine(HitCooldownCor);
        }

        StopAllCoroutines();
    }

    /// <summary>
    /// Needs the NetworkAgent found in Awake.
    /// </summary>
    public void CheckLocalControl()
    {
        localControl = networkAgent.LocalControl;
    }

    private void OnApplicationQuit()
    {
        searhableCharacters.Clear();
    }

    /// <summary>
    /// Called from Awake: caches sibling components, reads transforms from ComponentFinder, which
    /// must be present, records the authored max health and starts at full health. Any
    /// PlayerController, even a disabled one, marks the actor as a player.
    /// </summary>
    private void FindElements()
    {
        initialMaxHealth = maxHealth;

        playerController = GetComponent<PlayerController>();

        isPlayer = playerController == null ? false : true;

        ComponentFinder componentFinder = GetComponent<ComponentFinder>();

        weaponPlatform = componentFinder.WeaponPlatformHorizontal();

        battlePlatform = componentFinder.BattlePlatform();

        healthField = componentFinder.HealthField();

        forceField = componentFinder.ForceField();

        healthBarPosition = componentFinder.HealthBarPosition();

        networkAgent = transform.GetComponent<NetworkAgent>();
        specialBulletEffectApplyer = GetComponent<SpecialBulletEffectApplyer>();

        if (hitAnimator != null)
        {
            hitAnimId = Animator.StringToHash("Hit");
        }

        currentHealth = maxHealth;

        monsterCustomizer = GetComponent<MonsterCustomizer>();
    }

    public delegate void HitCameraShake(float shakeForce);
    public delegate void DamageRecievedEvent(float damage, float damageCoeff);
    public delegate void PlayerDestroyed();
    public delegate void BaseDestroyed(int baseId);
}
