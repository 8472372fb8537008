/*
 * Exposes an inspector-assigned camera anchor transform through a read-only property.
 */
using UnityEngine;

public class CameraPositionHelper : MonoBehaviour
{
    public Transform cameraPosition;

    public Transform CameraPosition
    {
        get { return cameraPosition; }
    }
}
