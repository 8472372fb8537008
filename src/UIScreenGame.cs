/*
 * In-game screen type that keeps all UIScreen behaviour unchanged.
 */
using UnityEngine;

public class UIScreenGame : UIScreen {
}
