/*
 * Spawns a network scene object at the child transforms "BarrelEnd" and "SpownPoint" each time
 * SpawnEnemy is called, tagging it with player and team ids that Start picks from spawnObjType.
 * OnEnable pools the optional flash effect and refills spownResource, which each call then lowers
 * by one. SpawnEnemy relies on Start having found both child transforms.
 */
using UnityEngine;

public class Spawner : MonoBehaviour 
{
	public enum	SpawnObjType {
		Enemy,
		Bonus

	}

	public SpawnObjType		spawnObjType;

	public	GameObject		enemyPrefab;
	public	GameObject		flashPrefab;
	public	float			spownRate = 60f;
	public	int				startSpownResource;

	int				playerId;
	int				teamId;

	GameObject 		spawnedObject;
	NetworkAgent	na;

	int				spownResource;

	Transform		barrelEndTransform;
	Transform		spownPointTransform;

	float			angle;
	int				enemyPower;
	int				playersCount;
	float			enemyPowerIncreaseCoeff;


	void Start () 
	{

		barrelEndTransform = transform.Find("BarrelEnd").GetComponent<Transform>();
		spownPointTransform = transform.Find("SpownPoint").GetComponent<Transform>();

		// Bonus spawners use -999 for both ids and enemy spawners use -777; SpawnEnemy passes
		// these to SetCharacter on the spawned object.
		if (spawnObjType == SpawnObjType.Bonus)	{
			playerId = -999;
			teamId = -999;			
		}	else	{
			playerId = -777;
			teamId = -777;
		}
	}

	public GameObject getEnemyPrefab()	{
		return enemyPrefab;
	}

	public void SpawnEnemy()
	{

		if (flashPrefab != null)	{
			flashPrefab.Spawn(barrelEndTransform.position, barrelEndTransform.rotation);
		}

		// Only the master client creates the scene object and sets it up; other clients get it
		// through the network.
		if (PhotonNetwork.isMasterClient)	{
			// The object is created by prefab name, at the barrel end's position but with the
			// spawn point's rotation.
			spawnedObject = PhotonNetwork.InstantiateSceneObject( enemyPrefab.name, barrelEndTransform.position, spownPointTransform.rotation, 0, null );

			na = spawnedObject.GetComponent<NetworkAgent>();
			if (na != null)	{
				na.SetCharacter( playerId, teamId, 0 );
			}
		}

		angle += 90.0f;
		spownResource -= 1;
	}

    /// <summary>
    /// Runs on every enable, so re-enabling stops running coroutines and restores the full
    /// spownResource.
    /// </summary>
    void OnEnable()	{
		if (flashPrefab != null)	{
        	flashPrefab.CreatePool(5);
		}
        angle = transform.rotation.z;
        StopAllCoroutines();
		spownResource = startSpownResource;
    }

    void OnDisable() {
    }
}
