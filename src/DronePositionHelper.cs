/*
 * Marks a formation slot and records the drone assigned to it.
 */
using UnityEngine;

public class DronePositionHelper : MonoBehaviour
{
    public Transform droneTransform;
}
