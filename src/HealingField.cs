/*
 * Heals same-team characters within healingDistance by healingPower, healingRate times per minute,
 * for totalLifetime seconds, then deactivates itself.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HealingField : Bullet
{
	public float healingDistance = 5;
	public float healingPower = 50;
	public float healingRate = 60;
	public float totalLifetime = 5f;

	private float lifetime,cooldownTime,maxCooldownTime;

	private CharacterStats cs;

	protected override void FindComponents()
	{
		myTransform = GetComponent<Transform>();
		
		// healingRate is per minute: 60 gives one heal per second and 120 one every 0.5 seconds. A
		// rate of 0 gives an infinite cooldown, so no heal occurs.
		maxCooldownTime = 60 / healingRate;
	}

	void OnEnable()
	{
		StartCoroutine(Healing());
	}

	IEnumerator Healing()
	{		
		yield return null;

		lifetime = 0;
		cooldownTime = 0;

		while (lifetime < totalLifetime)
		{
			lifetime += Time.deltaTime;
			cooldownTime += Time.deltaTime;

			yield return null;

			// The check comes after the yield, so the first heal happens after a full cooldown,
			// not at spawn.
			if (cooldownTime > maxCooldownTime)
			{
				cooldownTime = 0;

				Heal();

				
			}



		}

		gameObject.SetActive(false);
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	void Heal()
	{
		searchableCharacters = CharacterStats.searhableCharacters;

		// Distance uses a strict less-than; entries without CharacterStats are skipped.
		for (int i = 0; i < searchableCharacters.Count; i++)
		{
			if(searchableCharacters[i].scTeamId == teamId)
			{
				if (Vector3.Distance(myTransform.position, searchableCharacters[i].scTransform.position) < healingDistance)
				{
					cs = searchableCharacters[i].scTransform.GetComponent<CharacterStats>();
					if (cs != null)
					{
						cs.UpdateHealth(healingPower);
					}


				}
			}
		}
	}
}
