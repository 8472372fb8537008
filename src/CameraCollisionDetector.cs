/*
 * On the local player only, sets the camera's auto zoom to 1 while any trigger overlaps this
 * collider and to 0 when one leaves.
 */
using UnityEngine;

public class CameraCollisionDetector : MonoBehaviour {

    public CameraPositionController cameraPositionController;
    public NetworkAgent networkAgent;

    // Use this for initialization
    void Start() {
        // Other copies disable the collider, so their overlaps never touch the camera zoom.
        if (!networkAgent.LocalControl) {
            GetComponent<Collider>().enabled = false;
        }     
    }

    void OnTriggerEnter(Collider other)
    {
        cameraPositionController.SetAutoZoom(1);
    }

    protected void OnTriggerStay(Collider other)
    {
        cameraPositionController.SetAutoZoom(1);
    }

    protected void OnTriggerExit(Collider other)
    {
        cameraPositionController.SetAutoZoom(0);
    }
}
