/*
 * Hashes two Animator parameter names once, then on each call either sets the weapon type and
 * fires the recoil trigger, or resets the weapon type to zero.
 */
using UnityEngine;

public class RecoilAnimationHelper : MonoBehaviour 
{

	public int weaponType = 0;
	
	int weaponType_i, recoil_t;
	
	/// <summary>
	/// Must hold an Animator before PlayRecoilAnimation is first called.
	/// </summary>
	protected Animator myAnimator;
	
	void Awake() 
	{
		// The hashed ids depend on Awake, so they are zero if PlayRecoilAnimation runs before
		// Awake.
		weaponType_i = Animator.StringToHash("WeaponType_i");
		recoil_t = Animator.StringToHash("Recoil_t");
	}

	public void PlayRecoilAnimation(bool play)
	{
		if (play)
		{
			myAnimator.SetInteger(weaponType_i, weaponType);		
			myAnimator.SetTrigger(recoil_t);
		}
		else
		{
			// Stopping only resets the weapon type to 0; a trigger already set stays pending until
			// the Animator consumes it.
			myAnimator.SetInteger(weaponType_i, 0);
		}
	}
}
