/*
 * Applies frost, fire and healing effects from bullets to one character. Each hit spawns a pooled
 * visual that is parented to the character, or recharges the one still active and sets its new
 * lifetime. For frost and fire, only the locally controlled instance also runs a coroutine: frost
 * lowers movement speed for the duration, and fire deals damage in ticks. Start must run first to
 * cache components, decide between player and AI speed control and measure the collider used to
 * scale the fire visual. A repeat hit restarts the running coroutine's timer instead of starting a
 * second coroutine.
 */
using UnityEngine;
using UnityStandardAssets.Effects;
using System.Collections;


public class SpecialBulletEffectApplyer : MonoBehaviour {
    public GameObject iceCubePrefab;
    public GameObject fireEffectPrefab;
    public GameObject healingEffectPrefab;
    public Transform effectBaseTransform;

    private GameObject spawnedIceCube;
    private GameObject spawnedFireEffect;

    private GameObject spawnedHealingEffect;

    float freezeTime;
    bool frostCorRunning;

    NetworkAgent networkAgent;
    PlayerController playerController;
    Ai ai;
    UnityEngine.AI.NavMeshAgent navMeshAgent;
    CharacterStats characterStats;

    float objectSize;
    bool isPlayer;

    ParticleSystemMultiplier particleSystemMultiplier;

    float fireTime;
    float fireCooldown;
    /// <summary>
    /// Fire damage is split into this many ticks.
    /// </summary>
    int fireTickCount = 3;
    float firePower;
    bool fireCorRunning;

    HitEffect hitEffectFreeze;
    HitEffect hitEffectFire;
    HitEffect hitEffectHeal;
    void Start()
    { 
        networkAgent = GetComponent<NetworkAgent>();
        playerController = GetComponent<PlayerController>();
        characterStats = GetComponent<CharacterStats>();

        ai = GetComponent<Ai>();
        navMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();

        // This needs a Collider; the diagonal of its bounds, halved, later sizes the fire
        // particles.
        objectSize = GetComponent<Collider>().bounds.size.magnitude;

        // This is decided once in Start: a controller disabled at that moment sends speed changes
        // to the NavMeshAgent path instead.
        if (playerController != null && playerController.isActiveAndEnabled)
        {
            isPlayer = true;
        }

        if (effectBaseTransform == null)
        {
            effectBaseTransform = transform; 
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
        // The stopped freeze gives the speed back, and later hits start their effects again.
        if (frostCorRunning)
        {
            RestoreSpeed();
        }
        frostCorRunning = false;
        fireCorRunning = false;
    }
    /// <summary>
    /// Other damage types are ignored.
    /// </summary>
    public void ApplyEffect(Bullet.DamageType effectType, float effectPower, float effectTime, int playerId)
    {
        switch (effectType)
        {
            case Bullet.DamageType.Frost:
                Freeze(effectPower, effectTime);
                break;
            case Bullet.DamageType.Fire:
                Fire(effectPower, effectTime, playerId);
                break;
            case Bullet.DamageType.Healing:
                Heal(effectPower, effectTime);
                break;
            default:
                break;
        }
    }
    void Heal(float _effectPower, float effectTime)
    {
        if (healingEffectPrefab == null)
        {
            return;
        }
        // A live healing effect is recharged and its lifetime reset instead of spawning a second
        // one; one back in the pool is replaced with a new spawn.
        if (spawnedHealingEffect == null || !spawnedHealingEffect.activeSelf)
        {
            spawnedHealingEffect = ObjectPoolExtensions.Spawn(healingEffectPrefab, effectBaseTransform.position, Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0));
            spawnedHealingEffect.transform.SetParent(transform);
            hitEffectHeal = spawnedHealingEffect.GetComponent<HitEffect>();
            hitEffectHeal.maxLifeTime = effectTime;
        }
        else
        {
            hitEffectHeal.Recharge();
            hitEffectHeal.maxLifeTime = effectTime;
        }
    }
   
    void Freeze(float effectPower, float effectTime)
    {
        if (spawnedIceCube == null || !spawnedIceCube.activeSelf)
        {
            spawnedIceCube = ObjectPoolExtensions.Spawn(iceCubePrefab, effectBaseTransform.position, Quaternion.Euler(UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360), UnityEngine.Random.Range(0, 360)));
            spawnedIceCube.transform.SetParent(effectBaseTransform);
            hitEffectFreeze = spawnedIceCube.GetComponent<HitEffect>();
            hitEffectFreeze.maxLifeTime = effectTime;
        }
        else
        {
            hitEffectFreeze.Recharge();
            hitEffectFreeze.maxLifeTime = effectTime;
        }

        // Acual freeze
        if (networkAgent.LocalControl)
        {
            // A repeat freeze resets only the elapsed time; the slow factor and duration stay
            // those of the first hit. With a 3 s freeze hit again at 2 s, it ends 3 s after the
            // second hit.
            if (frostCorRunning && freezeCor != null)
            {
                freezeTime = 0;
            }
            else
            {
                freezeCor = StartCoroutine(FreezeCor(effectPower, effectTime));
            }
        }
    }

    Coroutine freezeCor;
    IEnumerator FreezeCor(float _freezePower, float _freezeDuration)
    {
        frostCorRunning = true;
        // Set Speed
        if (isPlayer)
        {
            // A power of 0.3 leaves 70% speed; for AI with MaxSpeed 5, that gives 3.5.
            playerController.SetSpeedEffect(1f - _freezePower);
        }
        else if (navMeshAgent != null && ai != null)
        {
            navMeshAgent.speed = ai.MaxSpeed * (1f - _freezePower);
        }

        freezeTime = 0;
        // Elapsed time adds up frame deltaTime, so the freeze follows scaled game time.
        while (freezeTime < _freezeDuration)
        {
            freezeTime += Time.deltaTime;
            yield return null;
        }
        RestoreSpeed();
        frostCorRunning = false;
    }

    void RestoreSpeed()
    {
        if (isPlayer)
        {
            playerController.SetSpeedEffect(1f);
        }
        else if (navMeshAgent != null && ai != null)
        {
            navMeshAgent.speed = ai.MaxSpeed;
        }
    }



    void Fire(float _effectPower, float _effectTime, int _playerId)
    {
        if (spawnedFireEffect == null || !spawnedFireEffect.activeSelf)
        {
            spawnedFireEffect = ObjectPoolExtensions.Spawn(fireEffectPrefab, effectBaseTransform.position, Quaternion.identity);
            spawnedFireEffect.transform.SetParent(effectBaseTransform);
            hitEffectFire = spawnedFireEffect.GetComponent<HitEffect>();
            hitEffectFire.maxLifeTime = _effectTime;
            particleSystemMultiplier = spawnedFireEffect.GetComponent<ParticleSystemMultiplier>();
            if (particleSystemMultiplier != null)
            {
                particleSystemMultiplier.multiplier = objectSize / 2f;
            }
        }
        else
        {
            hitEffectFire.Recharge();
            hitEffectFire.maxLifeTime = _effectTime;
        }

        //  Actual fire
        if (networkAgent.LocalControl)
        {
            // A repeat burn resets the timers and per-tick damage from the new power, but the
            // coroutine keeps the duration of the first hit.
            if (fireCorRunning && fireCor != null)
            {
                fireTime = 0;
                fireCooldown = 0;
                firePower = _effectPower / fireTickCount;
            }
            else
            {
                fireCor = StartCoroutine(FireCor(_effectPower, _effectTime, _playerId));
            }
        }
    }
    Coroutine fireCor;
    IEnumerator FireCor(float _firePower, float _fireDuration, int _playerId)
    {
        fireCorRunning = true;
        fireTime = 0;
        fireCooldown = 0;
        firePower = _firePower / fireTickCount;

        while (fireTime < _fireDuration)
        {
            fireTime += Time.deltaTime;
            fireCooldown += Time.deltaTime;

            // The interval is duration / 3.5, so all three ticks fit before the end. With 7 s,
            // ticks land just after 2, 4 and 6 s, and the total damage equals the effect power.
            if (fireCooldown > _fireDuration / (fireTickCount + 0.5f))
            {
                fireCooldown = 0;
                // The damage is credited to the player who fired the bullet.
                characterStats.TakeDamage(Bullet.DamageType.Fire, firePower, 1, transform.position, Vector3.zero, 0, 0, _playerId);
            }

            yield return null;
        }
        fireCorRunning = false;
    }
}
