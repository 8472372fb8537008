/*
 * After a short prewarm, marks every searchable entry of the owning player invisible. It hides the
 * entry's health slider and networked shield and switches its CharacterCustomizer renderers to
 * invisibleMaterial with shadows off. When the object is disabled, including when its own timer
 * ends, the same pass runs with false to reveal the entries and reset their materials. The owner
 * comes from the root CharacterCustomizer's CharacterStats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class InvisibilityField : MonoBehaviour
{
	public Material invisibleMaterial;

	private CharacterCustomizer mm;

	private ComponentFinder cf;

	private CharacterStats cs;

	private HealthSlider hs;

	private Transform forceFieldTransform;

	private SearchableCharacter searchableCharacter;

	private ForceFieldNetworked ffn;

	private float lifetime;

	public float totalLifeTime = 5f;
	public float prewarmTime = .5f;

	private List<SearchableCharacter> searchableCharacters = new List<SearchableCharacter>();

	private int myPlayerId;

	void Awake()
	{
		mm = transform.root.GetComponent<CharacterCustomizer>();
		cs = mm.GetComponent<CharacterStats>();
	}

	void OnEnable()
	{
		StartCoroutine(ForceFieldLifetime());
		// The player id is read at enable time and used for both the hide pass and the reveal
		// pass.
		myPlayerId = cs.MySearchableCharacter.scPlayerId;
	}

	protected IEnumerator ForceFieldLifetime()
	{
		lifetime = 0;

		while (lifetime < prewarmTime)
		{
			lifetime += Time.deltaTime;

			yield return null;
		}

		SetInvisibility(true);

		lifetime = 0;

		// Subtracting the prewarm makes the total time from enable to disable equal totalLifeTime.
		while (lifetime < totalLifeTime - prewarmTime)
		{
			lifetime += Time.deltaTime;

			yield return null;
		}

		gameObject.SetActive(false);
	}

	private void SetInvisibility(bool isInvisible)
	{
		searchableCharacters = CharacterStats.searhableCharacters;

		for (var i = 0; i < searchableCharacters.Count; i++)
		{
			searchableCharacter = searchableCharacters[i];
			
			// Matching is by player id, so every entry with that id is affected.
			if(searchableCharacter.scPlayerId == myPlayerId)
			{
				searchableCharacter.IsInvisible = isInvisible;
				hs = searchableCharacter.GetComponent<CharacterStats>().HealthSlider;
				if (hs != null)
				{
					hs.SetInvisible(isInvisible);
				}
				cf = searchableCharacter.GetComponent<ComponentFinder>();
				if (cf != null)
				{
					forceFieldTransform = cf.ForceField();
					if (forceFieldTransform != null)
					{
						ffn = forceFieldTransform.GetComponent<ForceFieldNetworked>();
						if (ffn != null)
						{
							ffn.SetInvisible(isInvisible);
						}
					}


				}

				mm = searchableCharacter.GetComponent<CharacterCustomizer>();
				if (mm == null)
				{
					// Entries without a CharacterCustomizer still get the invisible flag and the
					// slider and shield changes.
					continue;
				}

				if (isInvisible)
				{
					mm.ChangeMaterials(invisibleMaterial, true);

				}
				else
				{
					// ResetMaterials restores each renderer's current default material and
					// original shadow mode.
					mm.ResetMaterials();
				}

			}
			
		}
		


	}

	/// <summary>
	/// Runs the reveal pass even if the prewarm never finished, so disabling early always shows the
	/// owner again.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();
		SetInvisibility(false);
	}
}
