/*
 * Keeps the object above the camera at a fixed height offset, matching its X and Z, and can turn
 * it to face where the camera looks.
 */
using UnityEngine;

public class FollowTheCamera : MonoBehaviour {

    Transform myTransform;
    Transform cameraTransform;
    Vector3 virtualLookAt;
    float myYpos;
    public float myYoffset = 3;
    public bool rotateWithCamera = true;

	void Start () {
        cameraTransform = ObjectFinder.GetCamera().transform;
        myTransform = GetComponent<Transform>();

        myYpos = myTransform.position.y;

	}

    void Update() {

        myYpos = cameraTransform.position.y + myYoffset;
        myTransform.position = new Vector3(cameraTransform.position.x, myYpos, cameraTransform.position.z);

        if (rotateWithCamera) {
            // Aims at a point 5 units ahead, flattened to this object's height, so the object
            // turns only around the vertical axis.
            virtualLookAt = cameraTransform.position + cameraTransform.forward * 5;
            virtualLookAt.y = myYpos;
            myTransform.LookAt(virtualLookAt);
        }
    }

}
