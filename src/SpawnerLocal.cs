/*
 * Spawns enemies locally from pools, one flash and one enemy per ready frame until spownResource
 * runs out. OnEnable arms spawning and refills the resource, and Start adds a random first delay.
 * Each spawn then starts a cooldown that turns the spawner 90 degrees.
 */
using UnityEngine;
using System.Collections;

public class SpawnerLocal : MonoBehaviour 
{
	
	public	GameObject		enemyPrefab;
	public	GameObject		flashPrefab;
	public	float			spownRate = 200f;
	public	int				startSpownResource;
	
	int				spownResource;
	
	Transform		barrelEndTransform;
	Transform		spownPointTransform;
	
	bool			spowning;
	bool			cooldown;

	float			angle;
	
	void Start () 
	{	

		barrelEndTransform = transform.Find("BarrelEnd").GetComponent<Transform>();
		spownPointTransform = transform.Find("SpownPoint").GetComponent<Transform>();

		StartCoroutine(StartCooldown());
		
	}

	void Update()
	{		
		if (spowning && !cooldown && spownResource > 0)	{
			flashPrefab.Spawn(barrelEndTransform.position, barrelEndTransform.rotation);
			enemyPrefab.Spawn(spownPointTransform.position, spownPointTransform.rotation);
			angle += 90.0f;
			
			spownResource -= 1;
			// spownRate is spawns per minute: at the default 200, each cooldown lasts 60 / 200 =
			// 0.3 seconds.
			StartCoroutine(WaitForCooldown(60f / spownRate));
		}
		
	}

	IEnumerator StartCooldown() 
	{
		cooldown = true;
		// The first delay is a random 0 to 5 seconds, measured by adding up frame times.
		float coolDownTime = Random.Range(0, 5f);
		float cooldownTimePassed = 0.0f;
		
		while (cooldownTimePassed < coolDownTime) 
		{
			cooldownTimePassed += Time.deltaTime;
			yield return null;
		}
		
		cooldown = false;
	}
	
	IEnumerator WaitForCooldown(float coolDownTime) 
	{
		cooldown = true;
		// Applies the angle raised by the spawn that began this cooldown, so successive spawns
		// face 90 degrees apart.
		transform.eulerAngles = new Vector3(0, angle, 0);
		float cooldownTimePassed = 0.0f;
		
		while (cooldownTimePassed < coolDownTime) 
		{
			cooldownTimePassed += Time.deltaTime;
			yield return null;
		}
		
		cooldown = false;
	}
	
    void OnEnable()	{
        flashPrefab.CreatePool(5);
        angle = transform.rotation.z;
        StopAllCoroutines();
		spownResource = startSpownResource;
		spowning = true;
		cooldown = false;
    }
    void OnDisable() {
		spowning = false; 	
		cooldown = false; 
    }
}
