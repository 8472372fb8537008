/*
 * Tags a scene object with one of the fixed camera placements, a team default or an armory view,
 * chosen in the inspector.
 */
using UnityEngine;

public class CameraStaticPosition : MonoBehaviour {

    public CameraPosType cameraPosType;

    public enum CameraPosType {
        DefaultCenter,
        DefaultTeam1,
        DefaultTeam2,
        DefaultArmoryMain,
        DefaultArmoryPlayer,
        DefaultArmoryWeapon,
        DefaultArmorySupport,
        DefaultArmoryVehicle
    }

}
