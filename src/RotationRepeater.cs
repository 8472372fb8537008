/*
 * Copies the target's world rotation onto this object every frame, and does nothing while no
 * target is set.
 */
using UnityEngine;

public class RotationRepeater : MonoBehaviour {

    public Transform target;
    private Transform myTransform;

    private void Awake()
    {
        myTransform = transform;
    }

    private void Update()
    {
        if (target != null)
        {
            myTransform.rotation = target.rotation;
        }
    }
}
