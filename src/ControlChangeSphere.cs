/*
 * On the controlling client, shows the vehicle button while the local active player's collider is
 * inside this trigger and hides it on exit, passing the root object that owns the NetworkAgent.
 */
using UnityEngine;

public class ControlChangeSphere : MonoBehaviour
{
    NetworkAgent networkAgent;
    NetworkAgent otherNetworkAgent;

    VehicleButton vehicleButton;

    private void Awake()
    {
        networkAgent = transform.root.GetComponent<NetworkAgent>();
        vehicleButton = ObjectFinder.GetVehicleButton();
    }

    private void OnTriggerEnter(Collider other)
    {
        ActivateButton(true, other);
    }

    private void OnTriggerExit(Collider other)
    {
        ActivateButton(false, other);
    }

    void ActivateButton(bool activate, Collider targetCol)
    {
        if (!networkAgent.LocalControl)
        {
            return;
        }

        otherNetworkAgent = targetCol.GetComponent<NetworkAgent>();

        if (!otherNetworkAgent)
        {
            return;
        }

        // Only the local active player toggles the button; colliders without a NetworkAgent return
        // earlier.
        if (targetCol.gameObject == PlayerSpawner.myActivePlayer)
        {
            if (activate)
            {
                vehicleButton.ActivateVehicleButton(networkAgent.gameObject);
            }
            else
            {
                vehicleButton.DeactivateVehicleButton();
            }
        }
    }
}
