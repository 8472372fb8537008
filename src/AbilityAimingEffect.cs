/*
 * Ground marker for aimed abilities. While active, it slides forward to the player's look
 * distance, clamped to a range, and publishes its world position and rotation as the aim point.
 * InitializeAimingEffect must run first. After that, each enable runs one coroutine for
 * maxLifeTime, and the object then deactivates itself. A NavMeshAgent on the spawn point selects
 * the nav-mesh version; otherwise the height comes from periodic downward raycasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AbilityAimingEffect : MonoBehaviour
{
	public Transform upperPosition;

	public Transform hitPositionVertical;

	protected int layerMaskWorld = 769;

	protected float minDistance;

	protected float maxDistance;

	protected float maxLifeTime;

	protected bool navMeshBased;

	private float distanceToHitPoint;

	private PlayerController playerController;

	protected RaycastHit rcHit;

	protected NavMeshAgent navMeshAgent;

	private float targetVerticalDistance;

	private float verticalDistance;

	private Vector3 hitPositionAim;

	private Quaternion hitRotationAim;

	private Transform myTransform;

	private Transform camTransform;

	private Transform spawnPointTransform;

	private bool initialized;

	public Vector3 HitPositionAim
	{
		get
		{
			return this.hitPositionAim;
		}
	}

	public Quaternion HitRotationAim
	{
		get
		{
			return this.hitRotationAim;
		}
	}

	private void Awake()
	{
		this.FindComponents();
	}

	public void InitializeAimingEffect(PlayerController _pc, Transform _camTransform, float _minDistance, float _maxDistance, float _maxLifeTime)
	{
		this.playerController = _pc;
		this.minDistance = _minDistance;
		this.maxDistance = _maxDistance;
		this.myTransform = transform;
		this.camTransform = _camTransform;
		this.maxLifeTime = _maxLifeTime;
		this.initialized = true;
	}

	private void FindComponents()
	{
		// hitPositionVertical must have a child. The agent stays disabled until a nav-based aim
		// starts.
		this.spawnPointTransform = this.hitPositionVertical.GetChild(0);
		this.navMeshAgent = this.spawnPointTransform.GetComponent<NavMeshAgent>();
		if (this.navMeshAgent != null)
		{
			this.navMeshBased = true;
			this.navMeshAgent.enabled = false;
		}
	}

	private void OnEnable()
	{
		// Enabling before InitializeAimingEffect has run starts nothing.
		if (this.initialized)
		{
			if (this.navMeshBased)
			{
				StartCoroutine(this.HitPositionNavCor(this.maxLifeTime));
			}
			else
			{
				StartCoroutine(this.HitPositionCor(this.maxLifeTime));
			}
		}
	}

	private IEnumerator HitPositionNavCor(float _maxLifeTime)
	{
		float lifeTime = 0f;
		this.myTransform.localPosition = new Vector3(this.camTransform.localPosition.x, 0f, this.minDistance);
		this.verticalDistance = this.upperPosition.localPosition.y;
		this.hitPositionVertical.localPosition = new Vector3(0f, -this.verticalDistance, 0f);
		this.navMeshAgent.enabled = true;
		while (lifeTime < _maxLifeTime)
		{
			this.distanceToHitPoint = this.playerController.LookAtDistance;
			// Example: with a range of 5–20, a look distance of 30 places the marker 20 ahead.
			this.distanceToHitPoint = Mathf.Clamp(this.distanceToHitPoint, this.minDistance, this.maxDistance);
			this.myTransform.localPosition = new Vector3(this.camTransform.localPosition.x, 0f, this.distanceToHitPoint);
			// Only the spawn point's height is kept; its horizontal offset is reset every frame.
			this.spawnPointTransform.localPosition = new Vector3(0f, this.spawnPointTransform.localPosition.y, 0f);
			this.hitPositionAim = this.hitPositionVertical.position;
			this.hitRotationAim = this.hitPositionVertical.rotation;
			lifeTime += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator HitPositionCor(float _maxLifeTime)
	{
		float lifeTime = 0f;
		this.myTransform.localPosition = new Vector3(this.camTransform.localPosition.x, 0f, this.minDistance);
		this.verticalDistance = this.upperPosition.localPosition.y;
		float cdTime = 0f;
		float maxCdTime = 0.15f;
		while (lifeTime < _maxLifeTime)
		{
			this.distanceToHitPoint = this.playerController.LookAtDistance;
			this.distanceToHitPoint = Mathf.Clamp(this.distanceToHitPoint, this.minDistance, this.maxDistance);
			this.myTransform.localPosition = new Vector3(this.camTransform.localPosition.x, 0f, this.distanceToHitPoint);
			// Casts once more than 0.15 s have passed, up to 40 units down from upperPosition. A
			// miss falls back to upperPosition's own height. Until the first cast, the target
			// keeps its previous value, which is 0 on first use.
			if (cdTime > maxCdTime)
			{
				if (Physics.Raycast(this.upperPosition.position, -this.upperPosition.up, out this.rcHit, 40f, this.layerMaskWorld))
				{
					this.targetVerticalDistance = this.rcHit.distance;
				}
				else
				{
					this.targetVerticalDistance = this.upperPosition.localPosition.y;
				}
				cdTime = 0f;
			}
			// Eases toward the target: at 60 fps each frame closes 15/60 = 0.25 of the remaining
			// gap.
			this.verticalDistance = Mathf.Lerp(this.verticalDistance, this.targetVerticalDistance, Time.deltaTime * 15f);
			this.hitPositionVertical.localPosition = new Vector3(0f, -this.verticalDistance, 0f);
			this.hitPositionAim = this.hitPositionVertical.position;
			this.hitRotationAim = this.hitPositionVertical.rotation;
			cdTime += Time.deltaTime;
			lifeTime += Time.deltaTime;
			yield return null;
		}
		gameObject.SetActive(false);
		yield break;
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
}
