/*
 * A screen type that inherits all of UISingleScreenBase's behaviour unchanged.
 */
using UnityEngine;

public class MultiplayerUIInfoPanel : UISingleScreenBase
{

}
