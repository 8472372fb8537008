/*
 * Crossfades between a regular and an intense music track through a static instance that is looked
 * up on first use. Awake records each source's starting volume and leaves only the regular track
 * enabled. A mode switch fades the incoming track up over mixTime seconds of real time, then fades
 * the outgoing one down over the same span and disables it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MusicManager : MonoBehaviour
{
	public AudioSource regularMusic;
	public AudioSource intenceMusic;

	private float startVolRegular;
	private float startVolIntence;

	private float mixTime = 3;

	private bool modeIntence;

	private float pauseEndTime;
	private float pauseStartTime;

	private AudioSource audio1;
	private AudioSource audio2;

	private float volume1;
	private float volume2;

	static MusicManager _instance;

	private void Awake ()
	{
		modeIntence = false;

		startVolRegular = regularMusic.volume;
		startVolIntence = intenceMusic.volume;

		regularMusic.enabled = true;
		intenceMusic.enabled = false;
	}

	public void SwitchMusicModeInstance (bool _intence)
	{
		if (modeIntence == _intence) {
			return;
		}
		// At this point !modeIntence equals _intence, because equal modes returned above.
		StartCoroutine (ChangeTrack (!modeIntence));
	}

	private IEnumerator ChangeTrack (bool intence)
	{
		// Set before the first yield, so another request for the same mode during the fade returns
		// early.
		modeIntence = intence;

		audio1 = intence ? regularMusic : intenceMusic;
		audio2 = intence ? intenceMusic : regularMusic;

		volume1 = intence ? startVolRegular : startVolIntence;
		volume2 = intence ? startVolIntence : startVolRegular;

		audio1.volume = volume1;
		audio2.volume = 0;

		audio1.enabled = true;
		audio2.enabled = true;

		// realtimeSinceStartup keeps the fades running whatever Time.timeScale is.
		pauseEndTime = Time.realtimeSinceStartup + mixTime;
		pauseStartTime = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup <= pauseEndTime) {
			// Example: 1.5 s into a 3 s mix, the incoming track plays at half its starting volume.
			audio2.volume = volume2 * ((Time.realtimeSinceStartup - pauseStartTime) / (mixTime));
			yield return null;
		}

		pauseEndTime = Time.realtimeSinceStartup + mixTime;

		while (Time.realtimeSinceStartup <= pauseEndTime) {
			audio1.volume = volume1 * ((pauseEndTime - Time.realtimeSinceStartup) / (mixTime));
			yield return null;
		}
		audio1.enabled = false;
	}

	public static void SwitchMusicMode (bool _intence)
	{
		instance.SwitchMusicModeInstance (_intence);
	}

	public static MusicManager instance {
		get {
			// On the first access it searches the scene; if no MusicManager exists, the result is
			// null.
			if (_instance == null)
				_instance = (MusicManager)FindObjectOfType (typeof(MusicManager));
			return _instance;
		}
	}
}
