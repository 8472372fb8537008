/*
 * Runs a timed lifecycle for a dead body after Initialize. It waits one frame, turns physics on
 * for non-ragdoll bodies and applies an optional impulse. After maxPhysicsLifeTime it turns the
 * collider off; at maxLifeTime it destroys ragdoll bodies or resets and recycles the rest.
 */
using UnityEngine;
using System.Collections;

public class DeadBodyLifetime : MonoBehaviour
{
	public bool regdollBody;
	public float maxPhysicsLifeTime = 1.5f;
	public float maxLifeTime = 3;
	public Rigidbody rootRigidbody;
	Collider rootColloder;
	bool physicsIsOff;

	private void Awake()
	{
		if (rootRigidbody == null)
		{
			rootRigidbody = GetComponent<Rigidbody>();
		}
		rootColloder = GetComponent<Collider>();
	}

	public void Initialize(Vector3 forceDirection)
	{
		StartCoroutine(LifeTime(forceDirection));
	}

	IEnumerator LifeTime(Vector3 forceDirection)
	{
		yield return null;
		physicsIsOff = false;

		if (!regdollBody)
		{
			rootRigidbody.isKinematic = false;
			rootColloder.enabled = true;
		}

		if (forceDirection != Vector3.zero)
		{
			// Normalized times magnitude gives back forceDirection itself, so the impulse equals
			// the passed vector, e.g. (0,0,5) pushes with 5 units.
			rootRigidbody.AddForce(forceDirection.normalized * forceDirection.magnitude, ForceMode.Impulse);
		}

		float lifetime = 0f;

		while (lifetime < maxLifeTime)
		{
			lifetime += Time.deltaTime;
			if (lifetime > maxPhysicsLifeTime && !physicsIsOff)
			{
				physicsIsOff = true;
				if (!regdollBody)
				{
					rootColloder.enabled = false;
				}
			}

			yield return null;
		}

		if (regdollBody)
		{
			Destroy(gameObject);
		}
		else
		{
			// Making the body kinematic and zeroing both velocities leaves a recycled body at rest
			// for its next Initialize.
			rootRigidbody.isKinematic = true;
			rootRigidbody.velocity = Vector3.zero;
			rootRigidbody.angularVelocity = Vector3.zero;
			gameObject.Recycle();
		}
	}
}
