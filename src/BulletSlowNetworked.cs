/*
 * A networked projectile moved by a Rigidbody rather than by translation. SetBullet gives the
 * owner's copy its launch velocity, sends it to other clients through NetworkAgentBullet and
 * starts a fuse coroutine; remote copies get their velocity from CompensateBulletLag instead. A
 * detonation comes from the fuse running out or from a collision that SetDamage reports as a hit,
 * and goes through NetworkAgentBullet.NetworkedDetonation, whose RPC ends in Explode on each
 * client. Explode spawns a pooled sub-bullet, a networked prefab or the base explosion, hides the
 * body, then destroys the network object at once or after the trail or particles fade.
 */
using UnityEngine;
using System.Collections;
using Photon;

public class BulletSlowNetworked : Bullet
{
    public enum HitEffectSpawnType { HorizonlalCameraLook, NormalToCollision, Up };
    public enum DetonationBehaviour { NoCollisionDetotation, DetonateAnyCollision, DetonateEnemyActorCollision };

    public float detonateTime = 3f;
    public float startVelocity = 12f;
    [Space(10)]
    public float upperForce;
    public bool detonateOnCollision = false;
    public bool noBounce = false;
    public DetonationBehaviour detonationBehaviour;
    public HitEffectSpawnType hitEffectSpawnType;

    public bool destroyWithDelay = true;    //for factilery and other cases when we need game event tigger after bullet destroyed

    //Destruction
    [Space(10)]
    public Renderer bodyRenderer;
    public GameObject dangerHalo;
    public TrailRenderer trailRenderer;
    public ParticleSystem ps;

    [Space(10)]
    public GameObject subBulletPrefab;
    public GameObject networkedPrefab;
    private NetworkAgentBullet networkAgentBullet;

    //main components
    private bool localControl;
    /// <summary>
    /// Set only on the owner; it is the velocity sent to other clients, which they replay in
    /// CompensateBulletLag.
    /// </summary>
    private Vector3 startVelocityV3;
    private Vector3 collisionNormalV3;

    private Rigidbody rb;
    /// <summary>
    /// Latched by a successful hit or by the fuse, after which trigger and collision events are
    /// ignored.
    /// </summary>
    private bool collided = false;
    private Collider directHitCol;
    /// <summary>
    /// Displacement over the last physics step, recomputed in FixedUpdate; NormalToCollision casts
    /// along it to find the surface that was struck.
    /// </summary>
    private Vector3 direction;
    private Vector3 lastPos;
    /// <summary>
    /// Owner's camera position at firing; HorizonlalCameraLook flattens it to the bullet's height
    /// so the effect faces away from that camera horizontally.
    /// </summary>
    private Vector3 startCameraPos;


    public override void SetBullet(int newPlayerId, int newTeamId, float newDamage, float newDistance, int newTargetId)
    {
        base.SetBullet(newPlayerId, newTeamId, newDamage, newDistance, newTargetId);

        networkAgentBullet = GetComponent<NetworkAgentBullet>();
        rb = GetComponent<Rigidbody>();

        // Ownership decides who launches and who only replays: only the owning client sets the
        // velocity and sends it, the others wait for SetBulletRPC.
        localControl = networkAgentBullet.photonView.isMine;

        if (dangerHalo != null)
        {
            // The halo shows only on bullets whose team differs from the local player's team.
            dangerHalo.SetActive(!(teamId == PlayerSpawner.TeamId));
        }

        // The fuse runs on every copy, but NetworkedDetonation sends only from the owner or when
        // offline, so on other clients its expiry just sets collided.
        StartCoroutine(BulletLifetime());

        if (localControl)
        {
            startVelocityV3 = myTransform.forward * startVelocity;
            rb.velocity = startVelocityV3;
            networkAgentBullet.SetBulletNetworked(playerId, teamId, newDamage, startVelocityV3);
        }
        if (localControl) startCameraPos = ObjectFinder.GetCamera().transform.position;
        bodyRenderer.enabled = true;
    }

    public override void Explode(Collider _directHitCol, Vector3 _explosionPos, Quaternion _explosionRot, bool _disableAfterExplosion)
    {
        if (subBulletPrefab != null)
        {
            subBulletPrefab.Spawn(_explosionPos, _explosionRot).GetComponent<Bullet>().SetBullet(playerId, teamId, damage, 0, -1);
        }
        else if (networkedPrefab != null)
        {
            networkAgentBullet.ClientSpawn(networkedPrefab.name, false, _explosionPos, _explosionRot);
        }
        else
        {
            base.Explode(directHitCol, _explosionPos, _explosionRot, _disableAfterExplosion);
        }

        bodyRenderer.enabled = false;
        if (ps != null) ps.gameObject.SetActive(false);

        // Stops the fuse and any earlier fade so neither runs on after the explosion, before the
        // fade below is started.
        StopAllCoroutines();

        if (destroyWithDelay)
        {
            StartCoroutine(WaitBeforeDestroy());
        }
        else
        {
            networkAgentBullet.NetworkDestroy();
        }
    }

    void FixedUpdate()
    {
        // upperForce is applied as an acceleration every physics step, so a positive value works
        // against gravity; CompensateBulletLag adds the same term so replayed flight matches.
        if (upperForce != 0) rb.AddForce(Vector3.up * upperForce, ForceMode.Acceleration);
        direction = myTransform.position - lastPos;
        lastPos = myTransform.position;
    }

    protected override void CreatePool()
    {
        base.CreatePool();

        if (subBulletPrefab != null)
        {
            subBulletPrefab.CreatePool(1);
        }
    }

    private IEnumerator WaitBeforeDestroy()
    {
        float lifeTime = 0;
        float distructionTime = 0;
        // Fade time is the trail's lifetime, or 0.5 s without a trail, and is overridden by the
        // particle start lifetime whenever a particle system is set.
        distructionTime = trailRenderer == null ? 0.5f : trailRenderer.time;
        if (bodyRenderer != null)
        {
            bodyRenderer.enabled = false;
        }
        if (dangerHalo != null) dangerHalo.SetActive(false);
        // Making the body kinematic stops physics from moving it while the fade plays.
        rb.isKinematic = true;
        if (ps != null)
        {
            ParticleSystem.EmissionModule pse = ps.emission;
            pse.enabled = false;
            // Only the lower bound of the start lifetime is read.
            distructionTime = ps.main.startLifetime.constantMin;
        }

        while (lifeTime < distructionTime)
        {
            lifeTime += Time.deltaTime;
            yield return null;
        }

        // NetworkDestroy acts only on the owner; other clients lose the object when the owner's
        // network destroy reaches them.
        networkAgentBullet.NetworkDestroy();
    }

    private IEnumerator BulletLifetime()
    {
        float lifeTime = 0f;
        while (lifeTime < detonateTime)
        {
            lifeTime += Time.deltaTime;
            yield return null;
        }

        //Set rotation for explosion effect
        switch (hitEffectSpawnType)
        {
            case HitEffectSpawnType.HorizonlalCameraLook:
                {
                    // Flattening the camera position to the bullet's height makes the look
                    // direction horizontal; for example a camera at (0,10,0) and a bullet at
                    // (0,1,8) give a look vector of (0,0,8).
                    startCameraPos.y = myTransform.position.y;
                    networkAgentBullet.NetworkedDetonation(Quaternion.LookRotation(myTransform.position - startCameraPos));
                    break;
                }
            // NormalToCollision and Up both land here, so a fuse detonation with either type uses
            // identity rotation.
            default:
                {
                    networkAgentBullet.NetworkedDetonation(Quaternion.identity);
                    break;
                }
        }

        collided = true;
    }


    private void OnTriggerEnter(Collider other)
    {
        if (collided) return;
        directHitCol = other;
        if (detonationBehaviour == DetonationBehaviour.NoCollisionDetotation) return;
        if (detonationBehaviour == DetonationBehaviour.DetonateEnemyActorCollision)
        {
            ProcessCollision(other);
        }
        else ProcessCollision(other);
    }

    private void OnCollisionEnter(Collision other)
    {
        if (collided) return;
        directHitCol = other.collider;
        // The OR leaves layerMaskUnhittable unchanged only when the hit object's layer bit is
        // already in it; for example with layer 9 in the mask, OR-ing 512 changes nothing and the
        // test holds. With noBounce, such a contact freezes the body where it struck.
        if (noBounce && layerMaskUnhittable == (layerMaskUnhittable | (1 << other.gameObject.layer)))
            rb.isKinematic = true;
        // With NoCollisionDetotation only directHitCol is recorded, and detonation is left to the
        // fuse.
        if (detonationBehaviour == DetonationBehaviour.NoCollisionDetotation) return;
        if (detonationBehaviour == DetonationBehaviour.DetonateEnemyActorCollision)
        {
            ProcessCollision(other.collider);
        }
        else ProcessCollision(other.collider);
    }
    protected void ProcessCollision(Collider other)
    {
        // Only a contact that SetDamage reports as a hit latches collided and triggers a
        // detonation; other touches let the bullet keep flying and bouncing.
        collided = SetDamage(other, initialPos, myTransform.position, 0, false, false, false);

        if (collided)
            switch (hitEffectSpawnType)
            {
                case HitEffectSpawnType.HorizonlalCameraLook:
                    {
                        startCameraPos.y = myTransform.position.y;
                        networkAgentBullet.NetworkedDetonation(Quaternion.LookRotation(myTransform.position - startCameraPos));
                        break;
                    }
                case HitEffectSpawnType.NormalToCollision:
                    {
                        // The ray starts one unit behind the bullet along its last step and casts
                        // forward to meet the struck surface; if it finds nothing the effect faces
                        // back along the flight path.
                        if (Physics.Raycast(myTransform.position - direction.normalized, direction.normalized, out rcHit, shootDistance, layerMask))
                        {
                            collisionNormalV3 = rcHit.normal;
                        }
                        else
                        {
                            collisionNormalV3 = -direction.normalized;
                        }
                        networkAgentBullet.NetworkedDetonation(Quaternion.LookRotation(collisionNormalV3));
                        break;
                    }
                case HitEffectSpawnType.Up:
                    {
                        networkAgentBullet.NetworkedDetonation(Quaternion.LookRotation(Vector3.up));
                        break;
                    }
            }
    }

    /// <summary>
    /// Approximates where the owner's bullet is after _lagTime seconds by stepping the Rigidbody's
    /// motion itself: each fixed step the per-step displacement gains gravity plus upperForce times
    /// delta squared, is scaled by the linear drag factor, and is added to the running offset.
    /// </summary>
    public override void CompensateBulletLag(Vector3 _startVelocityV3, float _lagTime)
    {
        float delta = Time.fixedDeltaTime;
        float drag = 1f - delta * rb.drag;
        // Whole fixed steps in the lag; for example 0.11 s at 0.02 s gives 5 steps, while any lag
        // below 0.02 s gives 0.
        int steps = (int)(_lagTime / delta);
        Vector3 acc = (Physics.gravity + Vector3.up * upperForce) * delta * delta;
        Vector3 dir = _startVelocityV3 * delta;
        Vector3 posTest = Vector3.zero;
        Vector3 posTemp = Vector3.zero;
        Vector3 posOffset = Vector3.zero;

        for (int i = 0; i < steps; i++)
        {
            dir += acc;
            dir *= drag;
            posTest += dir;
            // posTemp keeps the offset from one step before the last, so posTest minus posTemp is
            // the final step's displacement.
            if (i < steps - 1) posTemp = posTest;
        }

        // Dividing the final step's displacement by delta turns it back into a velocity, and the
        // bullet is placed one step short of the end so that velocity covers the last step.
        posOffset = (posTest - posTemp) / delta;
        posTest = posTemp;

        // A lag shorter than one step has nothing to make up.
        if (steps == 0 || CheckCollisionAtPos(posTest))
        {
            //Fly at normal
            rb.velocity = _startVelocityV3;
        }
        else
        {
            // When CheckCollisionAtPos returns false, the bullet jumps ahead by the replayed
            // offset and continues with the replayed velocity.
            myTransform.position = myTransform.position + posTest;
            rb.velocity = posOffset;
        }
        // Resetting lastPos keeps the jump out of the next direction measured in FixedUpdate.
        lastPos = myTransform.position;

        bodyRenderer.enabled = true;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    protected override void FindComponents()
    {
        base.FindComponents();
        // The body starts hidden and is shown again in SetBullet and CompensateBulletLag.
        bodyRenderer.enabled = false;
    }
}
