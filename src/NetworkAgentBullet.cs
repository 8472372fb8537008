/*
 * Connects a networked bullet through Photon. The owner stores team, player and damage and sends
 * them with the launch velocity and a timestamp to other clients, which call SetBullet and replay
 * the elapsed time with CompensateBulletLag. Detonation is requested at most once per object and,
 * in a room, the owner sends it to all clients including itself through DetonateRPC, which
 * reapplies the sender's values and calls Explode; offline the same method runs directly.
 */
using UnityEngine;

public class NetworkAgentBullet : Photon.PunBehaviour, IPunObservable
{
    [SerializeField]
    private int teamId;
    [SerializeField]
    private int playerId;
    [SerializeField]
    private float damage;
    private Bullet bullet;
    /// <summary>
    /// Latch so the fuse and collisions together produce at most one detonation request from this
    /// object.
    /// </summary>
    private bool detonationInitiated = false;

    void Awake()
    {
        bullet = GetComponent<Bullet>();
    }

    public void SetBulletNetworked(int _playerId, int _teamId, float _damage, Vector3 _startVelocityV3)
    {
        if (photonView.isMine)
        {
            playerId = _playerId;
            teamId = _teamId;
            damage = _damage;
            // PhotonNetwork.time as send time lets receivers measure the delay on the shared
            // network clock.
            photonView.RPC("SetBulletRPC", PhotonTargets.Others, _playerId, _teamId, _damage, _startVelocityV3, PhotonNetwork.time);
        }
    }
    public void NetworkedDetonation(Quaternion _hitEffectDir)
    {
        if (detonationInitiated) return;
        detonationInitiated = true;
        //compensate, then send to  RPC
        if (!PhotonNetwork.inRoom)
        {
            // Outside a room no RPC can be sent, so detonation runs locally with the stored
            // values.
            DetonateRPC(playerId, teamId, damage, transform.position, _hitEffectDir);
        }
        else if (photonView.isMine)
        {
            photonView.RPC("DetonateRPC", PhotonTargets.All, playerId, teamId, damage, transform.position, _hitEffectDir);
        }
    }

    public GameObject ClientSpawn(string prefabName, bool setProtector, Vector3 pos, Quaternion rot)
    {
        // Only the owner spawns; other clients get null.
        if (!photonView.isMine) return null;
        GameObject go = PhotonNetwork.Instantiate(prefabName, pos, rot, 0);
        NetworkAgent ba = go.GetComponent<NetworkAgent>();
        if (ba != null)
        {
            // The spawned object takes the bullet's player and team.
            ba.SetCharacter(playerId, teamId, 0);
        }
        CharacterCustomizer cc = go.GetComponent<CharacterCustomizer>();
        if (cc != null)
        {
            cc.SetCharacterMods();
        }

        Ai ai = go.GetComponent<Ai>();
        if (ai != null)
        {
            ai.Protector = setProtector;
        }

        return go;
    }

    public void NetworkDestroy()
    {
        if (photonView.isMine)
        {
            PhotonNetwork.Destroy(gameObject);
        }
    }

    [PunRPC]
    public void SetBulletRPC(int _playerId, int _teamId, float _damage, Vector3 _startVelocity, double _sendTime)
    {
        teamId = _teamId;
        playerId = _playerId;
        damage = _damage;

        bullet.SetBullet(playerId, teamId, _damage, 0, -1);

        //compensate bullet lag
        float delta = (float)(PhotonNetwork.time - _sendTime);
        if (bullet != null) bullet.CompensateBulletLag(_startVelocity, delta);

    }

    [PunRPC]
    public void DetonateRPC(int _playerId, int _teamId, float _damage, Vector3 _explosionPosition, Quaternion _explosionRotation)
    {
        // SetBullet runs first so Explode works with the sender's player, team and damage rather
        // than whatever this copy held.
        bullet.SetBullet(_playerId, _teamId, _damage, 0, -1);
        bullet.Explode(null, _explosionPosition, _explosionRotation, false);
    }


    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
