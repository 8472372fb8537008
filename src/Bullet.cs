/*
 * Base projectile component that records who fired a shot, which team it belongs to and how much
 * damage it does, then applies that damage through SetDamage to a DamageReciever or ForceField on
 * a hit collider. SetBullet must run after spawning, since it picks the raycast layer mask, the
 * distances and the corrected damage that every later hit reads. Explode and ExplodeSimple apply
 * area damage: they filter the shared CharacterStats.searhableCharacters list by team and range,
 * raycast toward each candidate, skip actor ids already damaged in that blast, and scale damage by
 * distance. Hit effects are pooled in Awake and chosen per collider layer by GetHitEffect, which
 * has to run before SpawnHitEffect. Scratch fields such as damageReciever, forceField, rcHit and
 * sc are overwritten by every call, and subclasses hook in through FindComponents, CreatePool and
 * DisableBullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    /// <summary>
    /// SetBullet copies either the ally mask or the enemy mask into layerMask, which Explode and
    /// CheckCollisionAtPos pass to their raycasts.
    /// </summary>
    protected int layerMaskAlly = 4217601;
    protected int layerMaskEnemy = 2120449;
    /// <summary>
    /// GetHitEffect compares these with 1 &lt;&lt; collider layer, so each is a single bit and can
    /// match at most one layer.
    /// </summary>
    protected int layerMaskStone = 256;
    protected int layerMaskAlien = 2048;

    /// <summary>
    /// Only ExplodeSimple uses this mask, for its raycast toward each candidate.
    /// </summary>
    protected int layerMaskHittable = 2119680;
    protected int layerMaskUnhittable = 769;

    public delegate void CameraShake(Vector3 pos, float power);
    /// <summary>
    /// The event is static, so it is shared by every bullet; ShakeCamera raises it with the bullet
    /// position and camShakeCoeff as the power.
    /// </summary>
    public static event CameraShake OnCameraShake;

    [Header("Damage is overrided by weapon")]
    public float damage = 0;
    public float stopForce = 0;
    /// <summary>
    /// SetBullet turns this into the raycast range: three times the effective distance, capped at
    /// 100.
    /// </summary>
    public float shootDistance = 0;
    public float bulletSpeed = 0;
    public float camShakeCoeff = 0;
    [Space(10)]
    public GameObject hitEffectPrefab;
    public GameObject hitEffectPrefabWall;
    public GameObject hitEffectPrefabFlesh;

    [Space(10)]
    public DamageType damageType = DamageType.Ballistic;
    [Tooltip("Fire - part of damage to burn, Frost - coeff of speed decrease")]
    public float effectPowerCoeff = 0.4f;
    public float effectTime = 0;
    /// <summary>
    /// When above 0, this is the exponent applied to the explosion falloff, and SetBullet caps it
    /// at 1. For example, a falloff of 0.25 with an exponent of 0.5 becomes 0.5, so a value below 1
    /// keeps more damage at range.
    /// </summary>
    public float damageReduceDecreasePow = 0;
    [Space(10)]
    public bool reduceDamageWithRadius = true;
    public float explosionRadius = 5;
    public int maxHitCount = 5;

    [Space(10)]
    protected float effectiveDistance;

    /// <summary>
    /// This is the per-shot base damage after team scaling; each hit multiplies it by its own
    /// coefficient.
    /// </summary>
    protected float damageCorrected;
    protected float stopForceCorrected = 0;
    [SerializeField]
    protected int targetId = 0;
    [SerializeField]
    protected int playerId = 0;
    public int PlayerId
    {
        get
        {
            return playerId;
        }

        set
        {
            playerId = value;
        }
    }
    [SerializeField]
    protected int teamId = 0;
    public int TeamId
    {
        get
        {
            return teamId;
        }

        set
        {
            teamId = value;
        }
    }

    protected NetworkAgent networkAgent = null;
    /// <summary>
    /// This holds the result of the last RecieveDamage call and decides whether SetDamage returns
    /// early.
    /// </summary>
    protected bool isHittable = false;
    /// <summary>
    /// This is set only when Explode's direct-hit collider carries a DamageReciever or a
    /// ForceField.
    /// </summary>
    protected bool directHit = false;
    protected GameObject hitEffect = null;
    protected ForceField forceField = null;
    protected Bullet otherBullet = null;

    protected DamageReciever damageReciever = null;

    protected Transform myTransform = null;
    protected Transform hittedTransformRoot = null;
    protected Transform hittedTransform = null;

    /// <summary>
    /// Together with lastTeamId, this is the cache key in SetDamage: repeated hits on the same
    /// collider by the same team reuse the components already looked up.
    /// </summary>
    protected Collider lastHittedCollider;
    protected Collider hittedCollider;
    protected Collider hittedCol;

    protected Vector3 hitPosition;
    protected Vector3 targetPosNormalized;
    protected Vector3 relativePos;
    protected Vector3 initialPos;
    protected Vector3 stopForceVector = Vector3.zero;

    protected Quaternion hitEffectRotation;

    protected PlayerController myPlayerController;
    protected CharacterStats characterStats;

    protected int playersCount;

    protected int layerMask;
    protected LayerMask targetLayerMask;

    protected SpecialBulletEffectApplyer specialBulletEffectApplyer = null;


    private int lastTeamId = 0;

    protected int hitNum;
    protected int hittedActorId;

    protected SearchableCharacter sc;
    protected RaycastHit rcHit;

    protected float hitDistance;
    protected float explosionDistance;
    protected float damageReduceDistance;

    /// <summary>
    /// Explode and ExplodeSimple point this field at the shared static list, so the list created
    /// here is replaced on the first blast.
    /// </summary>
    protected System.Collections.Generic.List<SearchableCharacter> searchableCharacters = new System.Collections.Generic.List<SearchableCharacter>();
    protected System.Collections.Generic.List<SearchableCharacter> searchableCharactersToHit = new System.Collections.Generic.List<SearchableCharacter>();
    /// <summary>
    /// This list holds the actor ids damaged during the current blast. It is cleared at the start
    /// of each blast, so an actor with several colliders takes damage only once per explosion.
    /// </summary>
    protected System.Collections.Generic.List<int> hittedActorIds = new System.Collections.Generic.List<int>();

    /// <summary>
    /// FindComponents must run before CreatePool, because subclasses rely on myTransform, and pools
    /// exist before any Spawn call.
    /// </summary>
    private void Awake()
    {
        FindComponents();
        CreatePool();
    }

    virtual protected void FindComponents()
    {
        myTransform = transform;
    }

    #region Set and Disable

    virtual protected void DisableBullet()
    {
    }

    public virtual void CompensateBulletLag(Vector3 _startVelocityV3, float _lagTime) { }

    /// <summary>
    /// Spawners call this right after taking a bullet from the pool. Until it runs, layerMask,
    /// damageCorrected and effectiveDistance keep the values from the previous shot or their
    /// defaults.
    /// </summary>
    public virtual void SetBullet(int newPlayerId, int newTeamId, float newDamage, float newDistance, int newTargetId)
    {
        PlayerId = newPlayerId;
        TeamId = newTeamId;

        // For example, newDistance 20 gives an effective distance of 20 and a shootDistance of 60,
        // while 40 gives 120, which is then capped to 100. A value of 0 or less keeps the
        // inspector shootDistance as the effective distance.
        if (newDistance > 0)
        {
            effectiveDistance = newDistance;
            shootDistance = effectiveDistance * 3.0f;
        }
        else
        {
            effectiveDistance = shootDistance;
        }

        shootDistance = (shootDistance > 100) ? 100 : shootDistance;

        // This covers a call made before FindComponents has assigned myTransform, because the
        // position is read right below.
        if(myTransform == null)
        {
            myTransform = transform;
        }
        initialPos = myTransform.position;

        // Bullets on the spawner's own team raycast with the ally mask; all others use the enemy
        // mask.
        if (TeamId == PlayerSpawner.TeamId)
        {
            layerMask = layerMaskAlly;
        }
        else
        {
            layerMask = layerMaskEnemy;
        }

        // A newDamage of 0 keeps the prefab's damage.
        if (newDamage != 0)
        {
            damage = newDamage;
        }

        targetId = newTargetId;

        // For team id -777, damage grows by 25% for each player beyond the first. With 3 players,
        // damage becomes 1.5 times the base; 0 or 1 player leaves it unchanged.
        if(teamId == -777)
        {
            playersCount = NetworkScoreManager.PlayersCount;

            if(playersCount > 1)
            {
                damageCorrected = damage * (1 + (playersCount - 1) * 0.25f);
            }
            else
            {
                damageCorrected = damage;
            }
            
        }
        else
        {
            damageCorrected = damage;
        }


        if (damageReduceDecreasePow > 1)
        {
            damageReduceDecreasePow = 1;
        }

        // Every bullet with a nonzero coefficient shakes the camera once, at the moment it is set.
        if(camShakeCoeff != 0)
        {
            ShakeCamera();
        }
    }

    protected void ShakeCamera()
    {
        if(camShakeCoeff == 0)
        {
            return;
        }

        if(OnCameraShake != null)
        {
            OnCameraShake(myTransform.position, camShakeCoeff);
        }
    }

    /// <summary>
    /// The method returns false when a receiver refuses the damage and passThroughFriend is set, or
    /// whenever a force field refuses it; in those cases there is no effect and no disable.
    /// Otherwise it returns true, including for colliders that have neither component.
    /// stopForceVector points from _initialPos toward hitPos, with length stopForce times
    /// damageCoefficient.
    /// </summary>
    protected bool SetDamage(Collider otherCol, Vector3 _initialPos, Vector3 hitPos, float damageCoefficient, bool spawnHitEffect, bool destroyAfterHit, bool passThroughFriend = false)
    {
        stopForceCorrected = stopForce * damageCoefficient;
        stopForceVector = (hitPos - _initialPos).normalized * stopForceCorrected;

        // Component lookups and effect selection run only when the collider or the team has
        // changed since the last call. Otherwise the cached damageReciever, forceField,
        // hittedTransform and hitEffect are reused.
        if (otherCol != lastHittedCollider || teamId != lastTeamId)
        {
            lastHittedCollider = otherCol;
            lastTeamId = teamId;

            hittedTransform = otherCol.GetComponent<Transform>();
            damageReciever = otherCol.GetComponent<DamageReciever>();

            // A collider that carries a DamageReciever is never treated as a force field.
            if (damageReciever == null)
            {
                forceField = otherCol.GetComponent<ForceField>();
            }
            else
            {
                forceField = null;
            }

            if (spawnHitEffect)
            {
                GetHitEffect(otherCol);
            }
        }

        if (damageReciever != null)
        {
            // The amount passed in is damageCorrected times the coefficient; for example, 40 × 0.5
            // gives 20.
            isHittable = damageReciever.RecieveDamage(damageType, damageCorrected * damageCoefficient, hitPos, stopForceVector, effectPowerCoeff,
                effectTime, TeamId, PlayerId);
            if (!isHittable && passThroughFriend)
            {
                return false;
            }
        }
        else if (forceField != null)
        {
            // A force field's refusal always ends the call here, whatever passThroughFriend is set
            // to.
            isHittable = forceField.RecieveDamage(damageCorrected * damageCoefficient, hitPos, TeamId, PlayerId);
            if (!isHittable)
            {
                return false;
            }
        }

        // SpawnHitEffect depends on hittedTransform and hitEffect, which are set in the lookup
        // block above.
        if (spawnHitEffect)
        {
            SpawnHitEffect(otherCol, hitPos);
        }

        if (destroyAfterHit)
        {
            DisableBullet();
        }

        return true;
    }

    /// <summary>
    /// A direct hit takes full damage (coefficient 1), and its actor id is recorded first, so the
    /// splash pass below cannot damage that actor again.
    /// </summary>
    public virtual void Explode(Collider _directHitCol, Vector3 _explosionPos, Quaternion _explosionRot, bool _disableAfterExplosion)
    {
        hittedActorIds.Clear();
        directHit = false;

        // Vector3.zero means "use this object's position", for the direct hit too; an explosion
        // truly at the world origin is therefore moved.
        if (_explosionPos == Vector3.zero)
        {
            _explosionPos = myTransform.position;
        }

        if (_directHitCol != null)
        {
            damageReciever = _directHitCol.GetComponent<DamageReciever>();
            if (damageReciever != null)
            {
                hittedActorId = damageReciever.ActorId;
                hittedActorIds.Add(hittedActorId);
                directHit = true;
            }
            else
            {
                forceField = _directHitCol.GetComponent<ForceField>();
                if (forceField != null)
                {
                    hittedActorId = forceField.ActorId;
                    hittedActorIds.Add(hittedActorId);
                    directHit = true;
                }
            }

            if (directHit)
            {
                // The push runs from the bullet toward the explosion point; no effect is spawned
                // here and the bullet is not disabled.
                SetDamage(_directHitCol, myTransform.position, _explosionPos, 1, false, false, true);
            }
        }

        if (hitEffectPrefab != null)
        {
            hitEffectPrefab.Spawn(_explosionPos, _explosionRot);
        }

        searchableCharactersToHit.Clear();
        // A candidate passes if it is on another team and its centre is within the radius plus
        // half its bounds depth. For example, a radius of 5 with a bounds z-size of 2 admits
        // centres up to 6 units away.
        searchableCharacters = CharacterStats.searhableCharacters;

        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            sc = searchableCharacters[i];
            if (sc.scTeamId == TeamId)
            {
                continue;
            }

            if (Vector3.Distance(sc.scTransform.position, _explosionPos) > (explosionRadius + sc.scBounds.size.z / 2))
            {
                continue;
            }

            searchableCharactersToHit.Add(sc);
        }

        for (int i = 0; i < searchableCharactersToHit.Count; i++)
        {
            sc = searchableCharactersToHit[i];

            // The ray is capped at explosionRadius, so in the example above a candidate 5.5 units
            // away can be missed. The first collider the ray hits takes the damage, and that may
            // be another actor standing in front.
            if (Physics.Raycast(_explosionPos, sc.scTransform.position - _explosionPos, out rcHit, explosionRadius, layerMask))
            {
                hittedCol = rcHit.collider;

                damageReciever = hittedCol.GetComponent<DamageReciever>();

                if (damageReciever != null)
                {
                    hittedActorId = damageReciever.ActorId;
                }
                else
                {
                    forceField = hittedCol.GetComponent<ForceField>();

                    if (forceField != null)
                    {
                        hittedActorId = forceField.ActorId;
                    }
                    else
                    {
                        // A collider with neither component, such as scenery, shields this
                        // candidate from the blast.
                        continue;
                    }
                }

                if (hittedActorIds.Contains(hittedActorId))
                {
                    continue;
                }

                hittedActorIds.Add(hittedActorId);

                // Distances under 1 count as 0, and the coefficient is 1 − distance/radius. For
                // example, with a radius of 5, a hit at 3 units gives 0.4, and with an exponent of
                // 0.5 that becomes about 0.63.
                explosionDistance = Vector3.Distance(rcHit.point, _explosionPos);
                explosionDistance = explosionDistance < 1 ? 0 : explosionDistance;
                damageReduceDistance = (reduceDamageWithRadius) ? (1 - explosionDistance / explosionRadius) : 1;

                if (damageReduceDecreasePow > 0)
                {
                    damageReduceDistance = Mathf.Pow(damageReduceDistance, damageReduceDecreasePow);
                }
                SetDamage(hittedCol, _explosionPos, rcHit.point, damageReduceDistance, false, false, true);
            }
        }

        if (_disableAfterExplosion)
        {
            DisableBullet();
        }
    }


    /// <summary>
    /// This follows the splash pass of Explode, with three differences: there is no direct-hit
    /// step, the ray uses layerMaskHittable, and falloff can be switched off.
    /// </summary>
    public virtual void ExplodeSimple(Vector3 _explosionPos, Quaternion _explosionRot, bool _decreaseDamageWithDistance, bool _disableAfterExplosion)
    {
        hittedActorIds.Clear();

        if (_explosionPos == Vector3.zero)
        {
            _explosionPos = myTransform.position;
        }

        if (hitEffectPrefab != null)
        {
            hitEffectPrefab.Spawn(_explosionPos, _explosionRot);
        }

        searchableCharactersToHit.Clear();
        searchableCharacters = CharacterStats.searhableCharacters;

        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            sc = searchableCharacters[i];
            if (sc.scTeamId == TeamId)
            {
                continue;
            }

            if (Vector3.Distance(sc.scTransform.position, _explosionPos) > (explosionRadius + sc.scBounds.size.z / 2))
            {
                continue;
            }

            searchableCharactersToHit.Add(sc);
        }

        for (int i = 0; i < searchableCharactersToHit.Count; i++)
        {
            sc = searchableCharactersToHit[i];

            // Targets within a third of the radius pass even when the ray misses; a missed ray leaves
            // an empty hit, so such a target is hit on its own collider where it stands.
            if (Physics.Raycast(_explosionPos, sc.scTransform.position - _explosionPos, out rcHit, explosionRadius, layerMaskHittable) ||
                Vector3.Distance(sc.scTransform.position, _explosionPos) < (explosionRadius / 3))

            {
                hittedCol = rcHit.collider;
                if (hittedCol == null)
                {
                    // The SearchableCharacter's own Collider is used, and the point is set to its
                    // position, so any falloff is measured to its centre.
                    hittedCol = sc.GetComponent<Collider>();
                    rcHit.point = sc.scTransform.position;
                }

                damageReciever = hittedCol.GetComponent<DamageReciever>();

                if (damageReciever != null)
                {
                    hittedActorId = damageReciever.ActorId;
                }
                else
                {
                    forceField = hittedCol.GetComponent<ForceField>();

                    if (forceField != null)
                    {
                        hittedActorId = forceField.ActorId;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (hittedActorIds.Contains(hittedActorId))
                {
                    continue;
                }

                hittedActorIds.Add(hittedActorId);

                // When this is false, every target gets the full damageCorrected; BulletBurning
                // calls the method this way.
                if (_decreaseDamageWithDistance)
                {
                    explosionDistance = Vector3.Distance(rcHit.point, _explosionPos);
                    explosionDistance = explosionDistance < 1 ? 0 : explosionDistance;
                    damageReduceDistance = (reduceDamageWithRadius) ? (1 - explosionDistance / explosionRadius) : 1;

                    if (damageReduceDecreasePow > 0)
                    {
                        damageReduceDistance = Mathf.Pow(damageReduceDistance, damageReduceDecreasePow);
                    }
                }
                else
                {
                    damageReduceDistance = 1;
                }

                SetDamage(hittedCol, _explosionPos, rcHit.point, damageReduceDistance, false, false, true);
            }
        }

        if (_disableAfterExplosion)
        {
            DisableBullet();
        }
    }
    #endregion

    #region Effect_methods
    /// <summary>
    /// Each assigned prefab gets a pool with an initial size of 1; a prefab left unassigned is
    /// skipped.
    /// </summary>
    virtual protected void CreatePool()
    {
        if (hitEffectPrefab != null)
        {
            ObjectPoolExtensions.CreatePool(hitEffectPrefab, 1);
        }

        if (hitEffectPrefabWall != null)
        {
            ObjectPoolExtensions.CreatePool(hitEffectPrefabWall, 1);
        }

        if (hitEffectPrefabFlesh != null)
        {
            ObjectPoolExtensions.CreatePool(hitEffectPrefabFlesh, 1);
        }
    }


    /// <summary>
    /// _dir is an offset, not a unit direction: its length sets how far the ray reaches.
    /// </summary>
    public bool CheckCollisionAtPos(Vector3 _dir)
    {
        return Physics.Raycast(myTransform.position, _dir, _dir.magnitude, layerMask);
    }

    /// <summary>
    /// The effect is placed only when the point is visible to the game camera.
    /// </summary>
    protected void SpawnHitEffect(Collider col, Vector3 _pos)
    {
        if (!GameCamera.PointIsVisible(_pos))
        {
            return;
        }

        // Taking the target's centre at the hit height keeps the direction horizontal. For
        // example, with the target at (0,0,0) and the hit at (1,2,0), the offset is (1,0,0), so
        // the effect faces away from the target. A hit exactly on the axis falls back to identity.
        targetPosNormalized = new Vector3(hittedTransform.position.x, _pos.y, hittedTransform.position.z);

        relativePos = _pos - targetPosNormalized;
        if(relativePos != Vector3.zero)
        {
            hitEffectRotation = Quaternion.LookRotation(relativePos);
        }
        else
        {
            hitEffectRotation = Quaternion.identity;
        }

        hitEffect.Spawn(_pos, hitEffectRotation);
    }

    /// <summary>
    /// hitEffect must already be chosen by GetHitEffect, as BulletFast does just before calling
    /// this.
    /// </summary>
    protected void SpawnHitEffect(Vector3 _pos, Vector3 _norm)
    {
        if (!GameCamera.PointIsVisible(_pos))
        {
            return;
        }

        hitEffectRotation = Quaternion.LookRotation(_norm);

        hitEffect.Spawn(_pos, hitEffectRotation);
    }

    /// <summary>
    /// The layer check uses exact equality with one-bit masks. Any other layer, or a missing wall
    /// or flesh prefab, falls back to hitEffectPrefab.
    /// </summary>
    protected void GetHitEffect(Collider col)
    {
        targetLayerMask = 1 << col.gameObject.layer;

        if (targetLayerMask == layerMaskStone && hitEffectPrefabWall != null)
        {
            hitEffect = hitEffectPrefabWall;
        }
        else if (targetLayerMask == layerMaskAlien && hitEffectPrefabFlesh != null)
        {
            {
                hitEffect = hitEffectPrefabFlesh;
            }
        }
        else
        {
            hitEffect = hitEffectPrefab;
        }
    }
    #endregion

    /// <summary>
    /// SetDamage passes this value to DamageReciever.RecieveDamage.
    /// </summary>
    public enum DamageType { Ballistic, Fire, Frost, ArmorPiercing, Explosive, Acid, Electicity, Healing};

}
