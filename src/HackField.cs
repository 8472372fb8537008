/*
 * One frame after enabling, it collects enemy non-player characters within hackDistance and hacks
 * each active Ai for a time that shrinks as the target's power grows, attaching a hit effect that
 * lasts that long. It then waits totalLifeTime and deactivates. teamId, playerId, hitEffectPrefab
 * and searchableCharacters come from Bullet.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HackField : Bullet
{
	public float totalLifeTime = 0;

	private float actHackTime;
	
	private float lifeTime;

	private int actorPower;

private GameObject hackEffect;
	

	private Ai ai;

	private HitEffect hackEffectHE;
	
	public float hackDistance = 5;
	public float hackTime = 15;

	private List<SearchableCharacter> hackedSc = new List<SearchableCharacter>();

	void OnEnable()
	{
		StartCoroutine(Hack());
	}

	IEnumerator Hack()
	{
		yield return null;

		searchableCharacters = CharacterStats.searhableCharacters;

		
		
		hackedSc.Clear();
		for (int i = 0; i < searchableCharacters.Count; i++)
		{

			if (searchableCharacters[i].scTeamId != teamId)
			{
				if (!searchableCharacters[i].scIsPlayer)
				{

					var dist = Vector3.Distance(myTransform.position, searchableCharacters[i].scTransform.position);
					if (dist < hackDistance)
					{
						hackedSc.Add(searchableCharacters[i]);

					}

				}
			}

		}

		// Targets are collected first and then processed one per frame.
		for (var i = 0; i < hackedSc.Count; i++)
		{
				if (hackedSc[i] != null)
				{
					ai = hackedSc[i].GetComponent<Ai>();
			
					if (ai != null && ai.isActiveAndEnabled)
					{

						actorPower = hackedSc[i].scPower;

						// A power of 0 is treated as 1, which keeps the time at hackTime.
						if(actorPower == 0)
						{
							actorPower = 1;
						}

						// For example, hackTime 15 and power 10 give 15 / 10^0.15, about 10.6
						// seconds.
						actHackTime = hackTime / Mathf.Pow(actorPower, .15f);
				
						ai.Hack(playerId,actHackTime);

				
				
						hackEffect = hitEffectPrefab.Spawn(hackedSc[i].scTransform.position, Quaternion.Euler(0,Random.Range(0,360),0));

						hackEffectHE = hackEffect.GetComponent<HitEffect>();
						if (hackEffectHE != null)
						{
							hackEffectHE.maxLifeTime = actHackTime;
						}
						// Parented to the target so the effect follows it.
						hackEffect.transform.SetParent(hackedSc[i].scTransform);

						}
			}
			yield return null;
			
		}

		lifeTime = 0;
		while (lifeTime < totalLifeTime)
		{
			lifeTime += Time.deltaTime;

			yield return null;


		}


		gameObject.SetActive(false);
	}

	/// <summary>
	/// Caches only the transform, replacing the base lookup.
	/// </summary>
	protected override void FindComponents()
	{
		myTransform = GetComponent<Transform>();
	}

}
