/*
 * Runs a temporary dispenser that gives health or primary ammo, on a fixed tick, to same-team
 * actors within radius, then damages its own CharacterStats when its lifetime ends. Awake caches
 * the NetworkAgent and the shared CharacterStats.searhableCharacters list, and Start launches the
 * lifetime coroutine that does the rest. Whenever a tick gives a bonus to someone other than the
 * owner, a reward RPC is sent through the NetworkAgent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dispencer : MonoBehaviour
{
	
	public enum DispencerType
	{
		Health,Ammo
	}


	public DispencerType dispencerType = DispencerType.Health;

	public float radius;
	public float totalLifeTime;
	public float maxTickTime;
	public float tickPower;

	private int myTeamId;
	private int myPlayerId;

	private Transform myTransform;

	private NetworkAgent networkAgent;

	private List<SearchableCharacter> searhableCharacters;

	private SearchableCharacter searchableCharacter;

	private WeaponManager weaponManager;

	private bool bonusRecieved;

	

	void Start () {
		StartCoroutine(DispencerLifeTime());
	}

	/// <summary>
	/// Time is added before the yield and the tick is checked after it, and tickTime must exceed
	/// maxTickTime rather than reach it; with maxTickTime 1, ticks come roughly once per second.
	/// </summary>
	IEnumerator DispencerLifeTime()
	{
		float lifeTime = 0;
		float tickTime = 0;


		while (lifeTime < totalLifeTime)
		{
			lifeTime += Time.deltaTime;
			tickTime += Time.deltaTime;
			yield return null;

			if (tickTime > maxTickTime)
			{
				// Team and player ids are re-read every tick, so changes on the NetworkAgent take
				// effect while the dispenser runs.
				myTeamId = networkAgent.TeamId;
                myPlayerId = networkAgent.PlayerId;
                for (int i = 0; i < searhableCharacters.Count; i++)
				{
					searchableCharacter = searhableCharacters[i];

					if (searchableCharacter.scTeamId == myTeamId)
					{
                        
						if(Vector3.Distance(searchableCharacter.scTransform.position, myTransform.position) <= radius)
                        {
                            bonusRecieved = false;
                           
							switch (dispencerType)
							{
								case DispencerType.Health:

                                    // Buildings get no healing; TakeHealth's result says whether
                                    // any health was given.
                                    if(searchableCharacter.searchableCharacterType != SearchableCharacter.SearchableCharacterType.Building)
                                    {
                                        bonusRecieved = searchableCharacter.csCharacterStats.TakeHealth(tickPower);
                                    }

									
								break;
								case DispencerType.Ammo:

                                    // Ammo goes only to player characters, and only into the
                                    // primary weapon.
                                    if (searchableCharacter.scIsPlayer)
                                    {
                                        weaponManager = searchableCharacter.GetComponent<WeaponManager>();
                                        bonusRecieved = weaponManager.RecieveAmmo(WeaponManager.WeaponType.Primary, tickPower, false);
                                    }
									break;
							}

                            // One RPC is sent per character served, so healing two allies in one
                            // tick sends two rewards; supplying the owner itself sends none.
                            if (bonusRecieved && myPlayerId != searchableCharacter.scPlayerId)
                            {
                                networkAgent.SendRewardRPC(100);
                            }

                        }
						
					}
				}
                tickTime = 0;

			}

		}

		// When the lifetime ends, the dispenser deals 10000 explosive damage to its own
		// CharacterStats.
		GetComponent<CharacterStats>().TakeDamage(Bullet.DamageType.Explosive,10000f,1f,transform.position,Vector3.zero,0f,0f,-777);

		

	}

	void Awake()
	{
		networkAgent = GetComponent<NetworkAgent>();
		searhableCharacters = CharacterStats.searhableCharacters;


		myTransform = transform;




	}
	
}
