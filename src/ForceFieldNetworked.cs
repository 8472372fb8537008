/*
 * Networked shield. The owner simulates hit points, lifetime and regeneration and publishes the
 * resulting scale through NetworkAgent.ForceFieldScale, while other clients only copy that scale.
 * ForceFieldCor runs every frame: it maps hp to a target scale between disableSize and 1, eases
 * toward it, and enables or disables the renderer and collider when the scale crosses disableSize.
 * Hits from other teams start or extend a flash that swaps to a per-instance material and fades
 * its _Ramp value back to the base. CheckLocalControl must find a NetworkAgent before the
 * coroutine's first loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForceFieldNetworked : ForceField
{
	
	[SerializeField]
	[Header ("Serialized private vars")]
	[Space(10f)]
	private float maxHp;

	[SerializeField]
	private float hp;

	[SerializeField]
	private float regenCooldownTime;

	[SerializeField]
	private float targetForceFieldScale;

	[SerializeField]
	bool localControl;


	private Renderer rend;
	private Material matDybamic , matStatic;

	private Collider col;

	private Transform myTransform;

	private float collapseCoef;
	private float lifetime, flashTime, regenTickTime, timeFromLastHit;



	/// <summary>
	/// transp and baseTransp are values for the shader's _Ramp; baseTransp comes from the shared
	/// material, or stays 0 if that material has no _Ramp.
	/// </summary>
	private float forceFieldScale, lastForceFieldScale, transp, baseTransp;

	private NetworkAgent networkAgent;

	/// <summary>
	/// forceFieldEnabled starts false, so the first frame whose scale is above disableSize calls
	/// ActivateForceField(true).
	/// </summary>
	private bool lastScaleChecked, forceFieldEnabled,lifeTimeLimited,dynamicMatCorRunning;

	private Coroutine dynamicMatCor;



	private Vector3 startForceFieldScale;

	private int rampId;

	public float startHp = 300;
	public float maxLifeTime = 10f;
	public float disableSize = .8f;
	public float maxFlashTime = 1f;
	public float regenTickMax = 1f,regenCooldownMax = 3f;
	public bool getBonus;
    public float regenRate;


    public NetworkAgent NetworkAgent
	{
		set
		{
			networkAgent = value;
		}
	}

	public int TeamId
	{
		get{return networkAgent.TeamId;}
	}

	public override int ActorId
	{

		// Uses the Photon view id of the owning NetworkAgent.
		get{return networkAgent.photonView.viewID;}
	}

	public bool CheckFriendly(int teamId)
	{
		if (teamId == networkAgent.TeamId)
		{
			return true;
		}
		return false;
	}


	/// <summary>
	/// matStatic is the shared material, so the idle look is not instanced. A maxLifeTime of 0 or
	/// less means the lifetime is unlimited.
	/// </summary>
	void Awake()
	{
		col = GetComponent<Collider>();
		
		rend = GetComponent<Renderer>();

		matStatic = rend.sharedMaterial;

		myTransform = GetComponent<Transform>();
		startForceFieldScale = myTransform.localScale;

		maxHp = startHp;
		hp = startHp;
		forceFieldScale = 1f;
		targetForceFieldScale = 1f;

		lifeTimeLimited = maxLifeTime > 0;
		lifetime = maxLifeTime;

		rampId = Shader.PropertyToID("_Ramp");
		if(matStatic.HasProperty("_Ramp"))
		{
			baseTransp = matStatic.GetFloat(rampId);
		}
		
		transp = baseTransp;
	}



	/// <summary>
	/// Reading rend.material creates the instance used for flashes; the renderer then goes back to
	/// the shared material until a hit.
	/// </summary>
	void Start()
	{
		CheckLocalControl();
		StartCoroutine(ForceFieldCor());

		matDybamic = rend.material;
		rend.material = matStatic;
		RechargeForceField();
	}

	/// <summary>
	/// Keeps the hp percentage: at 150 of 300 hp with coefficient 2, max becomes 600 and hp becomes
	/// 300.
	/// </summary>
	public void SetMaxHp(float _coeff)
	{
		float 	currentHpPercentage = hp / maxHp;

		maxHp = startHp * _coeff;

		hp = maxHp * currentHpPercentage;
	}


	/// <summary>
	/// If no agent was assigned, it searches the parents for one and registers this shield on it.
	/// Shields of the local player's team go to layer 21 and all others to layer 22.
	/// </summary>
	public void CheckLocalControl()
	{
		if (networkAgent == null)
		{
			networkAgent = transform.GetComponentInParent<NetworkAgent>();
			if (networkAgent != null)
			{
				networkAgent.ForceFieldNetworked = this;
			}
		}



		localControl = networkAgent.LocalControl;

		if (networkAgent.TeamId == PlayerSpawner.TeamId)
		{
			gameObject.layer = 21;
		}
		else
		{
			gameObject.layer = 22;
		}

	}

	/// <summary>
	/// Showing the shield again re-enables the renderer only if the shield is active, so a
	/// collapsed shield stays hidden.
	/// </summary>
	public void SetInvisible(bool invisible)
	{
		if (invisible)
		{
			rend.enabled = false;
		}
		else
		{
			if (forceFieldEnabled)
			{
				rend.enabled = true;
			}
		}
	}

	/// <summary>
	/// Restores full hp and scale and resets the lifetime; the coroutine re-enables the shield on
	/// its next frame, because scale 1 is above disableSize.
	/// </summary>
	public override void RechargeForceField()
	{

		hp = maxHp;
		forceFieldScale = 1f;
		targetForceFieldScale = 1f;
		lifetime = maxLifeTime;
	}

	/// <summary>
	/// Только владелец может управлять размером и состоянием щита, остальные двигают щит согласно полученным параметрам размера
	/// </summary>
	public override bool RecieveDamage(float damage, Vector3 hitPos, int teamId, int playerId)
	{
		// Same-team hits are rejected and return false.
		if (teamId == networkAgent.TeamId)
		{
			return false;
		}

		// Only the owner changes hp, and each hit restarts the regeneration cooldown.
		if (localControl == true)
		{
			hp -= damage;
			regenCooldownTime = 0f;
		}

		// A flash that is already running is extended instead of restarted.
		if (maxFlashTime > 0)
		{
			if (dynamicMatCorRunning)
			{
				flashTime = maxFlashTime;
			}
			else
			{
				dynamicMatCor = StartCoroutine(DynamicMaterialCor());
			}
		}

		return true;
	}




	IEnumerator ForceFieldCor()
	{
		yield return null;

		while (true)
		{

			if (localControl == false)
			{
				forceFieldScale = networkAgent.ForceFieldScale;
				targetForceFieldScale = forceFieldScale;

			}
			else
			{
				
				// For example, disableSize 0.8 with hp at 150 of 300 gives a target of 0.9; a Lerp
				// factor of deltaTime times 10 closes about a sixth of the gap per frame at 60
				// fps.
				targetForceFieldScale = disableSize + (1f - disableSize) * (hp / maxHp);

				forceFieldScale = Mathf.Lerp(forceFieldScale, targetForceFieldScale, Time.deltaTime * 10f);

				networkAgent.ForceFieldScale = forceFieldScale;
				if (lifeTimeLimited)
				{
					if (forceFieldEnabled)
					{
						lifetime -= Time.deltaTime;
						if (lifetime < 0f)
						{
							ActivateForceField(false);
						}
					}

				}

				// Regeneration waits until regenCooldownMax seconds pass without hits, then adds
				// regenRate times maxHp every regenTickMax seconds, capped at maxHp; a rate of
				// 0.05 on 300 adds 15 per tick.
				if (regenRate > 0)
				{
					if (regenCooldownTime > regenCooldownMax)
					{
						regenTickTime += Time.deltaTime;
						if (regenTickTime > regenTickMax)
						{
							regenTickTime = 0;
							hp += maxHp * regenRate ;
							hp = hp > maxHp ? maxHp : hp;
						}

					}
					else
					{
						regenCooldownTime += Time.deltaTime;
					}

				}
			}


			// Collapse is decided by scale, not hp, so non-owners follow the owner's published
			// scale.
			if (forceFieldScale <= disableSize)
			{
				if (forceFieldEnabled)
				{
					ActivateForceField(false);
				}

			}
			else
			{
				if (!forceFieldEnabled)
				{
					ActivateForceField(true);
				}
			}

			if (lastForceFieldScale != forceFieldScale)
			{
				myTransform.localScale = startForceFieldScale * forceFieldScale;

				lastForceFieldScale = forceFieldScale;
			}

			yield return null;
		}

	}

	IEnumerator DynamicMaterialCor()
    {
		dynamicMatCorRunning = true;
		flashTime = maxFlashTime;

		rend.material = matDybamic;

		while (flashTime > 0)
		{
			flashTime -= Time.deltaTime;

			// The flash starts at baseTransp plus 0.25 and falls linearly to baseTransp over
			// maxFlashTime.
			transp = baseTransp + .25f * flashTime / maxFlashTime;
			matDybamic.SetFloat(rampId, transp);

			yield return null;
		}

		rend.material = matStatic;

		dynamicMatCorRunning = false;

	}


	/// <summary>
	/// Deactivating sets the scale to 90% of disableSize and hp to 0, so the shield stays off until
	/// hp rises again, through RechargeForceField or regeneration.
	/// </summary>
	private void ActivateForceField(bool activate)
	{
		rend.enabled = activate;
		col.enabled = activate;

		forceFieldEnabled = activate;

		if (!activate)
		{
			targetForceFieldScale = disableSize * .9f;
			forceFieldScale = disableSize * .9f;
			hp = 0;
		}

	}


	/// <summary>
	/// Stopping all coroutines also ends ForceFieldCor. Clearing the flag lets the next hit start a
	/// new flash.
	/// </summary>
	void OnDisable()
	{
		if (dynamicMatCor != null)
		{
			StopCoroutine(dynamicMatCor);
		}

		StopAllCoroutines();
		dynamicMatCorRunning = false;
	}
}
