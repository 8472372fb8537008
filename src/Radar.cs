/*
 * Draws a rotating minimap in which each tracked character gets a UI arrow placed by its
 * horizontal offset from the player. StartRadar goes through the lazily found singleton to record
 * the player and camera, derive a scale from the radar's width and start the UpdateRadar
 * coroutine. Every frame the coroutine turns the radar with the camera's yaw and repositions or
 * removes the existing arrows. About every 0.2 seconds it also scans
 * CharacterStats.searhableCharacters to create missing arrows. Each RadarArrow is kept both in
 * arrowScripts and on its character's ScRadarArrow, and the latter stops duplicates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Radar : MonoBehaviour 
{
	public GameObject arrowPrefab;
	public static Radar _instance;
	/// <summary>
	/// World distance, in units, that maps to the edge of the radar circle.
	/// </summary>
	public float radarRange = 25.0f;

	private float cooldownTime;
	/// <summary>
	/// Seconds between scans for characters that still lack an arrow.
	/// </summary>
	private float maxCooldownTime = 0.2f;
	private List<RadarArrow> arrowScripts = new List<RadarArrow> ();
	private List<SearchableCharacter> searchableCharacters = new List<SearchableCharacter>();
	private Transform arrowTransform;
	private Transform targetTransform;
	private Transform playerTransform;
	private Transform radarTransform;
	private Transform playerRotationTransform;
	private GameObject arrowGo;
	private Vector3 targetPosCorrected;
	private Vector3 playerPosition;
	private Vector3 targetDirection;
	private Vector2 targetPositionOnRadar;
	private float frameTime;
	private float radarRadius;

	private float worldToRadarCoeff;
	private SearchableCharacter searchableCharacter;
	private RadarArrow radarArrowScript;
	private int arrowsCount;
	int radarTeamId;

	void StartRadarInstance(Transform _playerTransform) 
	{
		radarTransform = transform;
		playerTransform = _playerTransform;
		playerRotationTransform = ObjectFinder.GetCamera().transform;
		// The coroutine's first step is a 0.5-second wait, so the radius and coefficient set on
		// the next lines are ready before it uses them.
		StartCoroutine (UpdateRadar ());
		radarRadius = radarTransform.GetComponent<RectTransform>().rect.width / 2.0f;
		// Keeps markers at 90% of half the width so they stay inside the frame. With a 200-unit
		// wide rect and radarRange 25: the radius is 100 * 0.9 = 90, and the coefficient is 90 /
		// 25 = 3.6 radar units per world unit.
		radarRadius *= 0.9f;
		worldToRadarCoeff = radarRadius / radarRange;
	}

	private IEnumerator UpdateRadar() 
	{
		yield return new WaitForSeconds (0.5f);
		radarTeamId = PlayerSpawner.TeamId;
		searchableCharacters = CharacterStats.searhableCharacters;

		while (true)
		{
			yield return null;

			// Ends the coroutine for good once the player object is destroyed; only a new
			// StartRadar call starts it again.
			if (!playerTransform) 
			{
				yield break;
			}

			playerPosition = playerTransform.position;
			frameTime = Time.deltaTime;

			// Rotating around the UI's forward axis by the camera yaw keeps the map aligned with
			// the view direction.
			radarTransform.rotation = Quaternion.AngleAxis (playerRotationTransform.eulerAngles.y, Vector3.forward);

			if(cooldownTime > maxCooldownTime)
			{
				// On a team change, every existing arrow reruns its setup so the ally and enemy
				// colors follow the new team.
				if(radarTeamId != PlayerSpawner.TeamId)
				{
					radarTeamId = PlayerSpawner.TeamId;
					ReinitializeArrows ();
				}

				for (int i = 0; i < searchableCharacters.Count; i++) 
				{
					searchableCharacter = searchableCharacters [i];

					if (searchableCharacter.scIsKamikadze) 
					{
						continue;
					}

					if (searchableCharacter.scTransform == playerTransform) 
					{
						continue;
					}

					radarArrowScript = searchableCharacter.ScRadarArrow;

					if (!radarArrowScript)
					{
						arrowsCount = arrowScripts.Count;
						// Once 16 arrows exist, only players, bosses and bases still get one.
						if (arrowsCount < 16 || searchableCharacter.scIsPlayer || searchableCharacter.scIsBoss || searchableCharacter.scIsBase)
						{
							arrowGo = Instantiate (arrowPrefab);
							arrowGo.transform.SetParent (radarTransform, false);
							arrowTransform = arrowGo.transform;
							radarArrowScript = arrowGo.GetComponent<RadarArrow> ();
							radarArrowScript.Initialize (searchableCharacter, this);
							// Storing the arrow on the character is what keeps later scans from
							// creating a second one.
							searchableCharacter.ScRadarArrow = radarArrowScript;
							arrowScripts.Add (radarArrowScript);

							targetPosCorrected = searchableCharacter.scTransform.position;
						}
					}
				}

				cooldownTime = 0.0f;
			}

			cooldownTime += frameTime;

			for (int i = 0; i < arrowScripts.Count; i++) 
			{
				radarArrowScript = arrowScripts [i];
				arrowTransform = radarArrowScript.myTransform;
				targetTransform = radarArrowScript.myTargetTransform;

				if (targetTransform) 
				{
					targetPosCorrected = targetTransform.position;

					targetPosCorrected.y = 0;
					playerPosition.y = 0;
					targetDirection = targetPosCorrected - playerPosition;
					// Drops height and maps world x and z to radar x and y. With coefficient 3.6
					// and radius 90, a target 10 units away lands 36 out. One 40 units away would
					// land 144 out, so it is clamped to 90 on the rim in the same direction.
					targetPositionOnRadar = new Vector2 (targetDirection.x, targetDirection.z);
					targetPositionOnRadar *= worldToRadarCoeff;
					if (targetPositionOnRadar.magnitude > radarRadius) 
					{
						targetPositionOnRadar = targetPositionOnRadar.normalized * radarRadius;
					}
					arrowTransform.localPosition = targetPositionOnRadar;
				} 
				else 
				{
					// An arrow whose target is gone is taken out of the list and its object
					// destroyed.
					arrowScripts.Remove (radarArrowScript);
					Destroy (radarArrowScript.gameObject);
				}
			}
		}
	}

	private void ReinitializeArrows()
	{
		for (int i = 0; i < arrowScripts.Count; i++)
		{
			radarArrowScript = arrowScripts [i];
			radarArrowScript.ReInitialize();
		}
	}

	void OnDisable()
	{
		// Ends UpdateRadar when the object is disabled; enabling it again does not restart the
		// coroutine by itself.
		StopAllCoroutines ();
	}

	public static void StartRadar(Transform _playerTransform) 
	{
		instance.StartRadarInstance (_playerTransform);
	}

	public static Radar instance
	{
		get
		{
			if (_instance == null)
			{
				// Lazily finds the Radar in the scene. If none exists this stays null and
				// StartRadar fails on the call.
				_instance = (Radar)FindObjectOfType (typeof(Radar));
			}

			return _instance;
		}
	}
}
