/*
 * Plays the assigned audio clip when sounds are enabled, optionally picking a random pitch between
 * 0.8 and 1.2.
 */
using UnityEngine;


public class AnimEventSoundControl : MonoBehaviour 
{

	public AudioSource animEffectAudio;
	public bool randomSoundPitch;

	public void PlayStepSound()
	{
		if (SettingsManager.enableSounds && animEffectAudio != null)	{
			if (randomSoundPitch)	{
				animEffectAudio.pitch = Random.Range(0.8f, 1.2f);
			}
			animEffectAudio.Play ();
		}
	}

}
