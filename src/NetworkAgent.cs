/*
 * Keeps one actor's identity and synchronized state the same across Photon clients. Awake decides
 * local control from view ownership, and OnMasterClientSwitched recomputes it and tells the
 * dependent components only when it changes. Continuous state flows one way: the owning copy
 * writes the fields in OnPhotonSerializeView, and remote copies overwrite theirs, refreshing
 * health only when it differs. One-off events go through Send/RPC pairs that target others or all,
 * and some call the RPC body directly when not in a room. Death runs from Destroy into DestroyRPC
 * on every copy, where each client decides messages and scoring by comparing ids with
 * PlayerSpawner's.
 */
using UnityEngine;

/// <summary>
/// The networked identity of a character, base, drone or vehicle: its player and team ids, the
/// state its owner writes and the other clients read (aim, rotations, weapon, health, force
/// field), and the RPCs through which actions, shots, abilities, rewards and death reach every
/// copy. Ids ending in Ai are the ones the actor fights for, which a hack changes.
/// </summary>
public class NetworkAgent : Photon.PunBehaviour, IPunObservable
{
    public delegate void KillEnergyRewardEvent(int energy);
    /// <summary>
    /// Raised on the killer's client with the energy a kill earns.
    /// </summary>
    public static event KillEnergyRewardEvent OnSendKillEnergyReward;

    /// <summary>
    /// Set only by SetCharacterRPC and not streamed, so later joiners get it from the buffered RPC
    /// rather than from OnPhotonSerializeView.
    /// </summary>
    [SerializeField] private int playerId;
    [SerializeField] private int teamId;
    /// <summary>
    /// Start equal to playerId and teamId in SetCharacterRPC, can then be changed through the
    /// setters, and are streamed from the owner, so a remote copy's values are replaced on each
    /// read.
    /// </summary>
    [SerializeField] private int playerIdAi;
    [SerializeField] private int teamIdAi;

    private bool hacked;
    private bool shooting;
    /// <summary>
    /// -1 means no target; PlayerController writes -1 whenever auto-aim finds nothing.
    /// </summary>
    private int lookAtTargetId = -1;
    private Vector3 lookAtTargetIdCompensationV3;
    private float weaponPlatformHorizontallRotation;
    private float weaponPlatformVerticalRotation;
    private int activeVeaponNum;
    private float currentHealth;
    private float maxHealth;
    private float forceFieldScale;
    private float wpRotSpeed;
    private Vector3 directionV3;
    private Quaternion bodyRotation = Quaternion.identity;
    private Quaternion battlePlatformRotation = Quaternion.identity;
    private float battlePlatformRotationAngle;
    /// <summary>
    /// Fixed in Awake and changed only by OnMasterClientSwitched; gates the actor's owner-only
    /// work: sending the character RPC, spawning, repairs and removing the actor on death.
    /// </summary>
    private bool localControl;
    /// <summary>
    /// Guards Destroy against sending death twice; DestroyRPC also sets it, so a copy that has
    /// already shown the death will not send a new one.
    /// </summary>
    private bool destroyed;

    private CharacterStats characterStats;
    private PlayerController playerController;
    private Ai ai;
    private ActionsController actionsController;
    private AbilitiesManager abilitiesManager;
    private CharacterCustomizer characterCustomizer;
    private MovingMetricsHelper movingMetricsHelper;

    public int PlayerId { get { return playerId; } }
    public int TeamId { get { return teamId; } }
    public int PlayerIdAi { get { return playerIdAi; } set { playerIdAi = value; } }
    public int TeamIdAi { get { return teamIdAi; } set { teamIdAi = value; } }
    public bool Hacked { get { return hacked; } set { hacked = value; } }
    public bool Shooting { get { return shooting; } set { shooting = value; } }
    public int LookAtTargetId { get { return lookAtTargetId; } set { lookAtTargetId = value; } }
    public Vector3 LookAtTargetIdCompensationV3 { get { return lookAtTargetIdCompensationV3; } set { lookAtTargetIdCompensationV3 = value; } }
    public float WeaponPlatformHorizontallRotation { get { return weaponPlatformHorizontallRotation; } set { weaponPlatformHorizontallRotation = value; } }
    public float WeaponPlatformVerticalRotation { get { return weaponPlatformVerticalRotation; } set { weaponPlatformVerticalRotation = value; } }
    public int ActiveVeaponNum { get { return activeVeaponNum; } set { activeVeaponNum = value; } }
    public float CurrentHealth { get { return currentHealth; } set { currentHealth = value; } }
    public float MaxHealth { get { return maxHealth; } set { maxHealth = value; } }
    public float ForceFieldScale { get { return forceFieldScale; } set { forceFieldScale = value; } }
    public ForceFieldNetworked ForceFieldNetworked { get; set; }
    public float WpRotSpeed { get { return wpRotSpeed; } set { wpRotSpeed = value; } }
    public Vector3 DirectionV3 { get { return directionV3; } set { directionV3 = value; } }
    public Quaternion BodyRotation { get { return bodyRotation; } set { bodyRotation = value; } }
    public Quaternion BattlePlatformRotation { get { return battlePlatformRotation; } set { battlePlatformRotation = value; } }
    public float BattlePlatformRotationAngle { get { return battlePlatformRotationAngle; } set { battlePlatformRotationAngle = value; } }

    /// <summary>
    /// This client drives the actor: it owns the view (the master client owns scene actors).
    /// </summary>
    public bool LocalControl { get { return localControl; } }

    /// <summary>
    /// A player controls the actor, not the autopilot.
    /// </summary>
    public bool IsPlayer { get { return playerController != null && playerController.enabled; } }

    private void Awake()
    {
        characterStats = GetComponent<CharacterStats>();
        playerController = GetComponent<PlayerController>();
        ai = GetComponent<Ai>();
        actionsController = GetComponent<ActionsController>();
        abilitiesManager = GetComponent<AbilitiesManager>();
        characterCustomizer = GetComponent<CharacterCustomizer>();
        movingMetricsHelper = GetComponent<MovingMetricsHelper>();
        // With no view attached the actor is treated as local, so it also works outside a room.
        localControl = photonView == null || photonView.isMine;

        // A copy driven by another client mirrors it through Ai, never through the local controls.
        if (!localControl && playerController != null)
        {
            // Only actors that have a PlayerController are switched; the others keep their
            // components as they are.
            playerController.enabled = false;
            if (ai != null)
            {
                ai.enabled = true;
            }
        }
    }

    private void OnEnable()
    {
        // The static event keeps a reference to this handler, so it is added and removed in pairs
        // with enable and disable; a disabled actor is not repaired.
        GameManager.OnRepair += Repair;
    }

    private void OnDisable()
    {
        GameManager.OnRepair -= Repair;
    }

    private void Repair()
    {
        // Only the copy this client drives, and only while a player rather than the autopilot
        // controls it, is repaired.
        if (localControl && IsPlayer && characterStats != null)
        {
            characterStats.Repair();
        }
    }

    public string PlayerName()
    {
        // A room player with a matching ID wins; otherwise this client's own id gives the local
        // nickname, and any other id falls back to a label, so playerId 3 with no such player
        // gives "Player 3".
        foreach (PhotonPlayer player in PhotonNetwork.playerList)
        {
            if (player.ID == playerId)
            {
                return player.NickName;
            }
        }
        if (playerId == PlayerSpawner.PlayerId)
        {
            return PhotonNetwork.player.NickName;
        }
        return "Player " + playerId;
    }

    /// <summary>
    /// Gives the actor its player and team (and the Ai ids with them) and its damage type, on every
    /// copy, and registers it as a target.
    /// </summary>
    public void SetCharacter(int _playerId, int _teamId, int _damageTypeId)
    {
        // Sent to the others buffered so clients joining later replay it, then applied here
        // directly, so the local copy updates at once and also when not in a room; a copy without
        // local control only updates itself.
        if (localControl && PhotonNetwork.inRoom)
        {
            photonView.RPC("SetCharacterRPC", PhotonTargets.OthersBuffered, _playerId, _teamId, _damageTypeId);
        }
        SetCharacterRPC(_playerId, _teamId, _damageTypeId);
    }

    [PunRPC]
    public void SetCharacterRPC(int _playerId, int _teamId, int _damageTypeId)
    {
        // The Ai ids are reset with the others, so calling this again clears any changed fighting
        // side on every copy.
        playerId = _playerId;
        teamId = _teamId;
        playerIdAi = _playerId;
        teamIdAi = _teamId;
        if (characterStats != null)
        {
            characterStats.SetDamageType(_damageTypeId);
            characterStats.SetSearhableCharacter();
        }
    }

    /// <summary>
    /// Spawns a networked prefab that fights for this actor, as NetworkAgentBullet does.
    /// </summary>
    public GameObject ClientSpawn(string prefabName, bool setProtector, Vector3 pos, Quaternion rot)
    {
        // Only the owning copy spawns; remote copies get null.
        if (!localControl) return null;
        GameObject go = PhotonNetwork.Instantiate(prefabName, pos, rot, 0);
        if (go == null) return null;
        NetworkAgent na = go.GetComponent<NetworkAgent>();
        if (na != null)
        {
            // Passes the Ai ids, not the original ones, so what a hacked actor spawns fights for
            // the side it now serves; damage type is 0.
            na.SetCharacter(playerIdAi, teamIdAi, 0);
        }
        CharacterCustomizer cc = go.GetComponent<CharacterCustomizer>();
        if (cc != null)
        {
            cc.SetCharacterMods();
        }
        Ai spawnedAi = go.GetComponent<Ai>();
        if (spawnedAi != null)
        {
            spawnedAi.Protector = setProtector;
        }
        return go;
    }

    /// <summary>
    /// The player takes the controls (true), or leaves them to the autopilot (false).
    /// </summary>
    public void ChangeControlMode(bool playerControl)
    {
        if (playerController != null)
        {
            playerController.enabled = playerControl;
        }
        if (ai != null)
        {
            ai.enabled = !playerControl;
        }
        if (characterStats != null)
        {
            characterStats.SetSearhableCharacter();
        }
    }

    /// <summary>
    /// Ownership may pass to this client, for example when it becomes master client.
    /// </summary>
    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // Ownership is read again from the view; when it has not changed nothing is notified.
        bool wasLocal = localControl;
        localControl = photonView.isMine;
        if (wasLocal == localControl) return;
        if (characterStats != null) characterStats.CheckLocalControl();
        if (ai != null) ai.CheckLocalControl();
        if (movingMetricsHelper != null) movingMetricsHelper.CheckLocalControl();
        if (ForceFieldNetworked != null) ForceFieldNetworked.CheckLocalControl();
        // Inactive shooters are included so they also switch before they are next enabled.
        foreach (Shooter shooter in GetComponentsInChildren<Shooter>(true))
        {
            shooter.CheckLocalControl();
        }
    }

    #region RPC senders

    public void SendShootRPC(bool specialWeapon, int weaponIndex, Quaternion rot, Vector3 pos, int targetId)
    {
        if (PhotonNetwork.inRoom)
        {
            // Sent to others only, as the sender has already fired its own weapon.
            photonView.RPC("ShootRPC", PhotonTargets.Others, specialWeapon, weaponIndex, rot, pos, targetId);
        }
    }

    [PunRPC]
    public void ShootRPC(bool specialWeapon, int weaponIndex, Quaternion rot, Vector3 pos, int targetId)
    {
        // Special weapons are handled by the abilities manager and never reach the Shooter search.
        if (specialWeapon)
        {
            if (abilitiesManager != null) abilitiesManager.RecieveShootRPC(weaponIndex, rot, pos);
            return;
        }
        // Only active shooters are searched, and the first non-special one with the matching index
        // fires; if none matches the shot is dropped.
        foreach (Shooter shooter in GetComponentsInChildren<Shooter>())
        {
            if (shooter.WeaponIndex == weaponIndex && !shooter.specialWeapon)
            {
                shooter.Shoot(rot, pos, targetId);
                return;
            }
        }
    }

    public void SendActionRPC(ActionsController.ActionType actionType, float actionTime, float fireTime)
    {
        if (PhotonNetwork.inRoom)
        {
            // The enum travels as an int and ActionRPC casts it back, so the enum's numeric values
            // must match on every client.
            photonView.RPC("ActionRPC", PhotonTargets.Others, (int)actionType, actionTime, fireTime);
        }
    }

    [PunRPC]
    public void ActionRPC(int actionType, float actionTime, float fireTime)
    {
        if (actionsController != null)
        {
            actionsController.PerfromAction((ActionsController.ActionType)actionType, false, actionTime, fireTime);
        }
    }

    public void SendAbilityDataRPC(int specialAbilityId)
    {
        if (PhotonNetwork.inRoom)
        {
            // Buffered so a client joining later also spawns the ability's shooter.
            photonView.RPC("AbilityDataRPC", PhotonTargets.OthersBuffered, specialAbilityId);
        }
    }

    [PunRPC]
    public void AbilityDataRPC(int specialAbilityId)
    {
        if (abilitiesManager != null)
        {
            abilitiesManager.SpawnSpecialAbilityShooter(specialAbilityId);
        }
    }

    public void SendAttackAnimationRPC()
    {
        // Unlike the shot, this goes to all clients including the sender, and runs directly when
        // not in a room.
        if (PhotonNetwork.inRoom) photonView.RPC("AttackAnimationRPC", PhotonTargets.All);
        else AttackAnimationRPC();
    }

    [PunRPC]
    public void AttackAnimationRPC()
    {
        if (movingMetricsHelper != null)
        {
            movingMetricsHelper.PlayAttackAnimation();
        }
    }

    /// <summary>
    /// Score for supporting others goes to this actor's player, on that player's client.
    /// </summary>
    public void SendRewardRPC(int reward)
    {
        // Sent to all; each copy decides in RewardRPC whether the reward is its own.
        if (PhotonNetwork.inRoom) photonView.RPC("RewardRPC", PhotonTargets.All, reward);
        else RewardRPC(reward);
    }

    [PunRPC]
    public void RewardRPC(int reward)
    {
        // Only the client whose local player id matches this actor's playerId scores it: for
        // playerId 2, the client with PlayerSpawner.PlayerId 2 adds the reward and the others
        // return.
        if (playerId != PlayerSpawner.PlayerId) return;
        ScoreManager.ChangeScore(reward);
        if (PlayerSpawner.myScoreCounter != null)
        {
            PlayerSpawner.myScoreCounter.AddScore(reward);
        }
    }

    public void SendSetCharacterDataRPC(int materialId)
    {
        if (PhotonNetwork.inRoom)
        {
            // Goes to others only; nothing here changes the sending copy's own look.
            photonView.RPC("SetCharacterDataRPC", PhotonTargets.OthersBuffered, materialId);
        }
    }

    [PunRPC]
    public void SetCharacterDataRPC(int materialId)
    {
        if (characterCustomizer != null)
        {
            characterCustomizer.SetCharacterModsRemote(materialId);
        }
    }

    #endregion

    public void TurnOnForceField()
    {
        if (PhotonNetwork.inRoom) photonView.RPC("TurnOnForceFieldRPC", PhotonTargets.All);
        else TurnOnForceFieldRPC();
    }

    [PunRPC]
    public void TurnOnForceFieldRPC()
    {
        if (characterStats != null)
        {
            characterStats.TurnOnForceField();
        }
    }

    /// <summary>
    /// The death of the actor, credited to the killer: every copy shows it, the killer's client
    /// scores it, and the owner drops the bonuses and removes the actor.
    /// </summary>
    public void Destroy(int killerId)
    {
        // The flag is set before sending, so further hits while the RPC is in flight do not send a
        // second death.
        if (destroyed) return;
        destroyed = true;
        if (PhotonNetwork.inRoom) photonView.RPC("DestroyRPC", PhotonTargets.All, killerId);
        else DestroyRPC(killerId);
    }

    [PunRPC]
    public void DestroyRPC(int killerId)
    {
        destroyed = true;
        // Counts any actor that has a PlayerController, enabled or not, so a mech on autopilot
        // still gets a kill message and a death count.
        bool killedPlayer = playerController != null;
        if (characterStats != null)
        {
            characterStats.CharacterDeath();
        }

        if (killedPlayer)
        {
            // MyFrag is checked first, so if this client's player kills its own actor the message
            // is MyFrag, not MeFragged.
            KillMessage.KillMessageType messageType = killerId == PlayerSpawner.PlayerId ? KillMessage.KillMessageType.MyFrag
                : playerId == PlayerSpawner.PlayerId ? KillMessage.KillMessageType.MeFragged : KillMessage.KillMessageType.Regular;
            NetworkMsgVisualizer.ShowKillMessage(killerId, playerId, teamId, messageType);
            if (playerId == PlayerSpawner.PlayerId && PlayerSpawner.myScoreCounter != null)
            {
                PlayerSpawner.myScoreCounter.AddKDeaths(1);
            }
        }

        // Only the killer's client scores, and only when the victim's original team differs from
        // the local team; the energy event gets the same value as the score.
        if (killerId == PlayerSpawner.PlayerId && teamId != PlayerSpawner.TeamId && characterStats != null)
        {
            int reward = characterStats.GetRewardScore();
            ScoreManager.ChangeScore(reward);
            if (PlayerSpawner.myScoreCounter != null)
            {
                PlayerSpawner.myScoreCounter.AddScore(reward);
                PlayerSpawner.myScoreCounter.AddKills(1);
            }
            if (OnSendKillEnergyReward != null)
            {
                OnSendKillEnergyReward(reward);
            }
        }

        // Only the owning copy drops bonuses and removes the actor; PhotonNetwork.Destroy removes
        // it for every client, and the bonuses go first because their spawner is a child of this
        // object.
        if (localControl)
        {
            DropBonuses();
            if (PhotonNetwork.inRoom) PhotonNetwork.Destroy(gameObject);
            else Object.Destroy(gameObject);
        }
    }

    private void DropBonuses()
    {
        BonusSpawner bonusSpawner = GetComponentInChildren<BonusSpawner>();
        // Bonuses are spawned as scene objects only by the master client, so when the owner is
        // another client nothing drops.
        if (bonusSpawner == null || !PhotonNetwork.isMasterClient) return;
        System.Collections.Generic.List<GameObject> bonusPack = bonusSpawner.GetBonusPack();
        if (bonusPack == null) return;
        foreach (GameObject bonus in bonusPack)
        {
            // A random point within one unit on the ground plane keeps the bonuses from stacking;
            // they are instantiated by prefab name, so each bonus's name must match a resource
            // Photon can load.
            Vector2 offset = Random.insideUnitCircle;
            PhotonNetwork.InstantiateSceneObject(bonus.name, bonusSpawner.transform.position + new Vector3(offset.x, 0f, offset.y), Quaternion.identity, 0, null);
        }
        // Emptied after dropping so the same pack cannot be dropped twice.
        bonusPack.Clear();
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The 17 values are read back in exactly the order they are written; a field added on one
        // side must be added at the same position on the other.
        if (stream.isWriting)
        {
            stream.SendNext(playerIdAi);
            stream.SendNext(teamIdAi);
            stream.SendNext(hacked);
            stream.SendNext(shooting);
            stream.SendNext(lookAtTargetId);
            stream.SendNext(lookAtTargetIdCompensationV3);
            stream.SendNext(weaponPlatformHorizontallRotation);
            stream.SendNext(weaponPlatformVerticalRotation);
            stream.SendNext(activeVeaponNum);
            stream.SendNext(currentHealth);
            stream.SendNext(maxHealth);
            stream.SendNext(forceFieldScale);
            stream.SendNext(wpRotSpeed);
            stream.SendNext(directionV3);
            stream.SendNext(bodyRotation);
            stream.SendNext(battlePlatformRotation);
            stream.SendNext(battlePlatformRotationAngle);
        }
        else
        {
            playerIdAi = (int)stream.ReceiveNext();
            teamIdAi = (int)stream.ReceiveNext();
            hacked = (bool)stream.ReceiveNext();
            shooting = (bool)stream.ReceiveNext();
            lookAtTargetId = (int)stream.ReceiveNext();
            lookAtTargetIdCompensationV3 = (Vector3)stream.ReceiveNext();
            weaponPlatformHorizontallRotation = (float)stream.ReceiveNext();
            weaponPlatformVerticalRotation = (float)stream.ReceiveNext();
            activeVeaponNum = (int)stream.ReceiveNext();
            // Read into a local so the stats are updated only when the received health differs
            // from the current one.
            float health = (float)stream.ReceiveNext();
            maxHealth = (float)stream.ReceiveNext();
            forceFieldScale = (float)stream.ReceiveNext();
            wpRotSpeed = (float)stream.ReceiveNext();
            directionV3 = (Vector3)stream.ReceiveNext();
            bodyRotation = (Quaternion)stream.ReceiveNext();
            battlePlatformRotation = (Quaternion)stream.ReceiveNext();
            battlePlatformRotationAngle = (float)stream.ReceiveNext();
            if (health != currentHealth)
            {
                currentHealth = health;
                if (characterStats != null) characterStats.UpdateHealth();
            }
        }
    }
}
