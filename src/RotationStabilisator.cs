/*
 * Resets the object's world rotation to identity after each frame's updates, cancelling any
 * rotation inherited from its parent.
 */
using UnityEngine;

public class RotationStabilisator : MonoBehaviour 
{
	private Transform myTransform;

	// Use this for initialization
	void Start () 
	{
		myTransform = transform;
	}
	
	void LateUpdate () 
	{
		myTransform.rotation = Quaternion.identity;
	}
}
