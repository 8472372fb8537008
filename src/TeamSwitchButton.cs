/*
 * Keeps a team-switch button visible only in team games that are not over, and forwards presses to
 * PlayerSpawner.TeamSwitch.
 */
using UnityEngine;
using System.Collections;

public class TeamSwitchButton : MonoBehaviour {

    private Director director;
    private PlayerSpawner playerSpawner;

    private void OnEnable() {
        StartCoroutine(initializeCor());
    }

    public void TeamSwitch() {
        // playerSpawner is only assigned by initializeCor, one frame after the button is enabled.
        playerSpawner.TeamSwitch();
    }

    private IEnumerator initializeCor() {
        yield return null;

        // TeamBasedGameMode is set on this frame, so wait one frame
        if (!PlayerSpawner.TeamBasedGameMode) {
            gameObject.SetActive(false);
        }

        if (playerSpawner == null) {
            playerSpawner = ObjectFinder.GetPlayerSpawner();
        }
        if (director == null) {
            director = ObjectFinder.GetDirector();
        }
        // The button is also hidden once the Director reports the game is over.
        if (director.GameOver) {
            gameObject.SetActive(false);
        }
    }

    private void OnDisable() {
        StopAllCoroutines();
    }
}
