/*
 * Forwards hits on a collider to the CharacterStats found on this object or up its parents, with
 * the team and photon view ID read from the NetworkAgent beside that CharacterStats. RecieveDamage
 * refuses positive damage from the receiver's own team by returning false; every other amount is
 * passed on with damageCoeff and returns true, so separate colliders on one character can scale
 * what they take.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DamageReciever : MonoBehaviour
{
    private CharacterStats characterStats;
    private SpecialBulletEffectApplyer specialBulletEffectApplyer;
    private NetworkAgent networkAgent;

    private float recievedDamage;


    public float damageCoeff = 1;

    void Awake()
    {
        // NetworkAgent and SpecialBulletEffectApplyer are looked up on the CharacterStats object,
        // not on this collider.
        characterStats = GetComponentInParent<CharacterStats>();
        networkAgent = characterStats.GetComponent<NetworkAgent>();
        specialBulletEffectApplyer = characterStats.GetComponent<SpecialBulletEffectApplyer>();

    }
    public int TeamId { get { return networkAgent.TeamId; } }
    public int ActorId { get { return networkAgent.photonView.viewID; } }

    public bool CheckFriendly(int teamId)
    {
        if (teamId == networkAgent.TeamId) return true;
        return false;
    }

    public SpecialBulletEffectApplyer SpecialBulletEffectApplyer { get { return specialBulletEffectApplyer; } }


    public bool RecieveDamage(Bullet.DamageType _damageType, float _damage, Vector3 _hitPoint, Vector3 _stopForceVector, float _effectPower, float _effectTime, int _teamId, int _playerId)
    {
        if (_teamId == networkAgent.TeamId)
        {
            //no friendly fire
            if (_damage > 0)
            {
                return false;
            }
            //friendly fire for RMBTank
            else
            {
                // A teammate's zero or negative amount still goes through, so same-team effects
                // without positive damage reach CharacterStats.
                recievedDamage = _damage;
                characterStats.TakeDamage(_damageType, recievedDamage, damageCoeff, _hitPoint, _stopForceVector, _effectPower, _effectTime, _playerId);//CharacterStats will do all the processing
                return true;
            }
        }
        else//enemy
        {
            recievedDamage = _damage;
            characterStats.TakeDamage(_damageType, recievedDamage, damageCoeff, _hitPoint, _stopForceVector, _effectPower, _effectTime, _playerId);
            return true;
        }
    }

}
