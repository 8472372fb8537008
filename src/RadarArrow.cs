/*
 * Sets one radar marker's sprite and color from the character it tracks. Radar calls Initialize
 * when it creates the arrow and ReInitialize after the local team changes. Radar also reads the
 * public transform fields to position the marker each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class RadarArrow : MonoBehaviour 
{
	public Color allyColor;
	public Color enemyColor;
	public Color neutralColor;
	public Sprite defaultSmallSprite;
	public Sprite defaultBigSprite;
	public Sprite baseSprite;
	public Sprite itemSpriteSmall;
	public Transform myTransform;
	public Transform myTargetTransform;

	Image image;
	Vector3 targetPositionCorrected;
	Vector3 myPosition;
	float myPosY;
	Radar myRadar;
	SearchableCharacter mySearchableCharacter;

	public void Initialize(SearchableCharacter searchableCharacter, Radar radar)
	{
		myRadar = radar;
		mySearchableCharacter = searchableCharacter;
		myTransform = GetComponent<Transform>();
		myTargetTransform = searchableCharacter.scTransform;
		image = GetComponent<Image>();

		// Players and bosses get the big sprite and bases their own sprite; every other type gets
		// the small item sprite.
		if (searchableCharacter.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Player ||
			searchableCharacter.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Boss)
		{
			image.sprite = defaultBigSprite;
		}
		else if (searchableCharacter.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Base)
		{
			image.sprite = baseSprite;
		}
		else
		{
			image.sprite = itemSpriteSmall;
		}

		// A team id of -999 is shown with the neutral color. Otherwise, a team matching
		// PlayerSpawner.TeamId is shown as an ally and any other team as an enemy.
		if(searchableCharacter.scTeamId == -999)
		{
			image.color = neutralColor;
		}
		else if(searchableCharacter.scTeamId == PlayerSpawner.TeamId)
		{
			image.color = allyColor;
		}
		else
		{
			image.color = enemyColor;
		}
	}

	public void ReInitialize()
	{
		// Does nothing when either reference tests false, for example when Initialize has never
		// run.
		if(!mySearchableCharacter || !myRadar)
		{
			return;
		}

		Initialize (mySearchableCharacter, myRadar);
	}
}
