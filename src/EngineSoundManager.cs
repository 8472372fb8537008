/*
 * Mutes the engine AudioSource on Start when ObjectFinder.GetDemoMode returns true.
 */
using UnityEngine;

public class EngineSoundManager: MonoBehaviour {

    public AudioSource engineSound;

	void Start () {
        if (ObjectFinder.GetDemoMode())
        {
            engineSound.mute = true;
        }
	}
}
