/*
 * Hands out child slot markers, collected on enable, to drones in slot order.
 */
using UnityEngine;

public class DroneFormationHelper : MonoBehaviour
{
    DronePositionHelper[] dronePositionHelpers;

    int dpsCount;

    private void OnEnable()
    {
        dronePositionHelpers = GetComponentsInChildren<DronePositionHelper>();
        dpsCount = dronePositionHelpers.Length;
    }

    /// <summary>
    /// Returns the slot already holding this drone or, if a free slot comes first, claims it and
    /// clears later slots holding the drone, so it moves up. Null when others hold every slot. E.g.
    /// [A, empty, B]: B takes the middle slot.
    /// </summary>
    public Transform getFormationPosition(Transform droneTransform)
    {
        for (int i = 0; i < dpsCount; i++)
        {
            if (dronePositionHelpers[i].droneTransform == droneTransform)
            {
                return dronePositionHelpers[i].transform;
            }

            if (dronePositionHelpers[i].droneTransform == null)
            {
                dronePositionHelpers[i].droneTransform = droneTransform;

                if (i + 1 < dpsCount)
                {
                    for (int j = i + 1; j < dpsCount; j++)
                    {
                        if (dronePositionHelpers[j].droneTransform == droneTransform)
                        {
                            dronePositionHelpers[j].droneTransform = null;
                        }
                    }
                }

                return dronePositionHelpers[i].transform;
            }
        }

        return null;
    }
}
