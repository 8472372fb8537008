/*
 * Lets an attachment swap its shooter's muzzle flash and gun audio while it is active; Deactivate
 * puts back only the audio.
 */
using UnityEngine;

public class WeaponMod : MonoBehaviour
{
	public GameObject muzzleFlashReplacementPrefab;
	public AudioSource shootSoundReplacement;

	GameObject baseShootParticle;
	AudioSource baseShootSound;
	Shooter myShooter;

	bool modActivated;
	bool initialized;

	void Awake()
	{

	}

	public void Activate(Shooter _shooter)
	{
		myShooter = _shooter;

		if (muzzleFlashReplacementPrefab != null)
		{
			myShooter.ReplaceShootParticles(muzzleFlashReplacementPrefab);
		}

		if (shootSoundReplacement != null)
		{
			// The previous audio source is saved so that Deactivate can restore it.
			baseShootSound = myShooter.GunAudio;
			myShooter.GunAudio = shootSoundReplacement;
		}

		modActivated = true;
	}

	public void Deactivate()
	{
		// Does nothing if the mod was not activated.
		if (!modActivated)
		{
			return;
		}

		if (shootSoundReplacement != null)
		{
			myShooter.GunAudio = baseShootSound;
		}

		modActivated = false;
	}
}
