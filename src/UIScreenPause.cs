/*
 * Pause screen with an empty activation hook, so showing it does not enable its depending object
 * or canvas.
 */
using UnityEngine;

public class UIScreenPause : UIScreen {
    protected override void ActionsOnActivation() {
    }
}
