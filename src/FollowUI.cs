/*
 * Copies the target's world position onto this object every LateUpdate, after Update has moved the
 * target.
 */
using UnityEngine;

public class FollowUI : MonoBehaviour 
{
	public Transform target;
	private Transform myTransform;

	private void Awake()
	{
		myTransform = transform;
	}

	private void LateUpdate()
	{
		myTransform.position = target.position; 
	}
}
