/*
 * Base shield type whose default members do nothing: no damage is absorbed, recharge has no
 * effect, and the actor id is 0.
 */
using UnityEngine;

public class ForceField : MonoBehaviour
{
	
	public virtual bool RecieveDamage(float damage, Vector3 hitPos, int TeamId, int PlayerId)
	{
		return false;
	}

	public virtual void RechargeForceField()
	{
		
	}

	public virtual int ActorId
	{
		get{ return 0;}
		
	}

}
