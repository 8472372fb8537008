/*
 * A networked pickup that flies to the first player who touches it and grants one reward. The
 * owning client gives it a random horizontal push. After a trigger hit it pulls the pickup toward
 * the player's root and, within 0.7 units, sends an RPC to all clients. The client that owns the
 * touching player applies the reward, and the owner destroys the object. Other clients keep the
 * body kinematic and ease toward the position streamed through OnPhotonSerializeView; an
 * uncollected bonus is destroyed by its owner after 30 seconds.
 */
using UnityEngine;
using System.Collections;

public class Bonus : Photon.PunBehaviour, IPunObservable
{
    public Bonus_type bonus_type;
    public int bonusValue = 1;
    Transform target;

    Transform myTransform;
    GameObject reciever;

    /// <summary>
    /// Lerp rate for non-owners: each frame covers Time.deltaTime × 5 of the gap, about 8% at 60
    /// fps.
    /// </summary>
    float RemoteSmoothing = 5;
    float maxLifeTime = 30;

    CharacterStats characterStats;
    NetworkAgent targetNetworkAgent;
    WeaponManager weaponManager;
    AbilitiesManager abilitiesManager;

    Vector3 remotePosition;
    PhotonView otherpv;

    Rigidbody rb;

    bool localControl;
    bool cooldown;
    bool bonusGiven;
    bool destroyCommandSent;

    bool physicsEnabled;

    public enum Bonus_type
    {
        health,
        ammo_primary,
        ammo_special,
        ammo_drone,
        force_field,
        currency
    }

    void Awake() {
        myTransform = GetComponent<Transform>();
        rb = GetComponent<Rigidbody>();
    }

    void Start() {
        localControl = photonView.isMine;
        // Offline, the object is driven as local so physics and pickup still work.
        if (!PhotonNetwork.connected) {
            localControl = true;
        }
        physicsEnabled = localControl;
        rb.isKinematic = !localControl;
        if (localControl) {
            // Random direction on the XZ plane, normalized and scaled to an impulse of 5.
            Vector3 randomVel = new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)).normalized * 5;
            rb.AddForce(randomVel, ForceMode.Impulse);
        }
        StartCoroutine(LifeTime());
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
        // Ownership can change with the master client, so physics is switched to match the new
        // owner.
        localControl = photonView.isMine;
        EnablePhysics(localControl);
    }

    void EnablePhysics(bool enable) {
        // Skips the Rigidbody write when the state already matches.
        if (physicsEnabled == enable) return;
        physicsEnabled = enable;
        rb.isKinematic = !enable;
    }

    IEnumerator LifeTime()
    {
        float lifetime = 0;
        while (true)
        {
            if (localControl) {
                if (target != null) {
                    // Each frame moves Time.deltaTime × 10 of the remaining gap, about a sixth at
                    // 60 fps, so the bonus eases in rather than snapping.
                    myTransform.position = Vector3.Lerp(myTransform.position, target.position, Time.deltaTime * 10);
                    if (Vector3.Distance(myTransform.position, target.position) < 0.7f) {
                        // Leaving the coroutine here also stops the lifetime count; removal is
                        // then left to the RPC.
                        photonView.RPC("RecieveBonusRPC", PhotonTargets.All);
                        yield break;
                    }
                }
            }
            else 
            if (remotePosition != Vector3.zero) {
                myTransform.position = Vector3.Lerp(myTransform.position, remotePosition, Time.deltaTime * RemoteSmoothing);
            }

            lifetime += Time.deltaTime;
            if (lifetime > maxLifeTime && photonView.isMine && !destroyCommandSent) {
                // Set first so Destroy is requested only once while the loop keeps running until
                // the object goes.
                destroyCommandSent = true;
                PhotonNetwork.Destroy(gameObject);
            }
            yield return null;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The first qualifying player claims the bonus; later triggers are ignored.
        if (target != null)
            return;
        otherpv = other.GetComponent<PhotonView>();
        PlayerController temp_pc = other.GetComponent<PlayerController>();
        if (otherpv != null && temp_pc != null)
        {
            EnablePhysics(false);
            // Uses the root so stats and managers are found on the player object even when a child
            // collider was hit.
            target = other.transform.root;
            targetNetworkAgent = target.GetComponent<NetworkAgent>();
            characterStats = target.GetComponent<CharacterStats>();
            weaponManager = target.GetComponent<WeaponManager>();
            abilitiesManager = target.GetComponent<AbilitiesManager>();
        }
    }

    void OnDisable() {
        StopAllCoroutines();
    }

    [PunRPC]
    void RecieveBonusRPC() {
        // Every client receives this; only the one whose PhotonView touched the bonus applies the
        // reward, and bonusGiven stops a second grant.
        if (!bonusGiven && target != null && otherpv.isMine) {
            try
            {
                switch (bonus_type) {
                    case Bonus_type.health:
                        //bonus recieving part
                        try
                        {
                            characterStats.TakeHealth();
                        }
                        catch
                        {
                            Debug.Log("can't recieve health bonus");
                        }
                        break;
                    case Bonus_type.force_field:
                        try
                        {
                            targetNetworkAgent.TurnOnForceField();
                        }
                        catch
                        {
                            Debug.Log("can't activate force field");
                        }
                        break;
                    case Bonus_type.ammo_primary:
                        // 600 is the amount passed for both weapon ammo kinds.
                        weaponManager.RecieveAmmo(WeaponManager.WeaponType.Primary, 600, true);
                        break;
                    case Bonus_type.ammo_special:
                        weaponManager.RecieveAmmo(WeaponManager.WeaponType.Special, 600, true);
                        break;
                    case Bonus_type.ammo_drone:
                        abilitiesManager.RecieveSpecialBonusAmmo(ActionsController.ActionType.Drone, true);
                        break;
                    case Bonus_type.currency:
                        GameManager gm = ObjectFinder.GetGameManager();
                        if (gm != null) {
                            gm.GetCurrency(1);
                        }
                        break;
                }
                // bonus pickup sound play
                ObjectFinder.GetGameManager().BonusSoundPlay();
            }
            catch
            {
            }
            
        }
        // Set on every client, rewarded or not; only the owner then destroys the networked object.
        bonusGiven = true;
        if (photonView.isMine) {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
        // The owner writes its position on each send; other clients store it for LifeTime to ease
        // toward.
        if (stream.isWriting) {
            stream.SendNext(myTransform.position);  
        }
        else {
            remotePosition = (Vector3)stream.ReceiveNext();
        }
    }
}
