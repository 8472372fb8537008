/*
 * Spins the object about its own up axis at rotationSpeed / 5 degrees per second, which is 30 with
 * the default of 150.
 */
using UnityEngine;

public class Rotate : MonoBehaviour 
{
	public float rotationSpeed = 150f;

	private Transform myTransform;
	private float curRotSpeed;

	void Awake()
	{
		myTransform = GetComponent<Transform> ();
		curRotSpeed = rotationSpeed;
	}

	void Update()
	{
		myTransform.RotateAround (myTransform.position, myTransform.up, (Time.deltaTime * curRotSpeed)/5);
	}
}
