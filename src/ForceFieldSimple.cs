/*
 * Scales a shield up from zero, holds it, and scales it back down within totalLifeTime, then
 * deactivates the object; each enable restarts the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceFieldSimple : ForceField
{


	private float lifetime;
	private float size;

	private Transform myTransform;

	public float fullSize = 1;
	public float totalLifeTime = 5f;
	public float prewarmTime = .5f;

	void Awake()
	{
		myTransform = transform;

	}

	void OnEnable()
	{
		StartCoroutine(ForceFieldLifetime());
	}

	protected IEnumerator ForceFieldLifetime()
	{
		lifetime = 0;

		while (lifetime < prewarmTime)
		{
			lifetime += Time.deltaTime;

			size = lifetime / prewarmTime * fullSize;

			myTransform.localScale = new Vector3(size, size, size);

			yield return null;
		}

		lifetime = 0;

		// The hold lasts totalLifeTime minus both ramps, so 5 seconds with 0.5-second ramps holds
		// for 4 seconds. Scale is not clamped, so the last growth frame can slightly overshoot
		// fullSize.
		while (lifetime < totalLifeTime - 2 * prewarmTime)
		{
			lifetime += Time.deltaTime;
			

			yield return null;
		}


		lifetime = 0;

		while (lifetime < prewarmTime)
		{
			lifetime += Time.deltaTime;

			size = (prewarmTime - lifetime) / prewarmTime * fullSize;

			myTransform.localScale = new Vector3(size,size, size);

			yield return null;
		}

		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}
}
