/*
 * Shows one first-run tutorial panel at a time, then returns the game to its main UI. Each
 * finished tutorial is a PlayerPrefs flag set to 1. TutorialFinished saves a flag and reruns
 * ShowTutorial, which hides all four panels and opens the first unfinished one in a fixed order.
 */
using UnityEngine;

public class TutorialUIManager : MonoBehaviour 
{
	public GameObject orbitalSupportTutorial;
	public GameObject supportDroneTutorial;
	public GameObject specialAbilityTutorial;
	public GameObject weaponSelectTutorial;
	
	private GameManager myGm;


	/// <summary>
	/// type is itself the PlayerPrefs key, so it must equal a key that ShowTutorial reads, such as
	/// "WeaponSelectTutorial".
	/// </summary>
	public void TutorialFinished(string type)
	{
		PlayerPrefs.SetInt(type, 1);
		PlayerPrefs.Save();
		ShowTutorial();
	}

	public void ShowTutorial()
	{
		if(myGm == null)
		{
			myGm = ObjectFinder.GetGameManager();
		}
		Debug.Log("SHow tutorial");
		if(orbitalSupportTutorial.activeSelf)
		{
			orbitalSupportTutorial.SetActive(false);	
		}


		if(supportDroneTutorial.activeSelf)
		{
			supportDroneTutorial.SetActive(false);	
		}
		
		if(specialAbilityTutorial.activeSelf)
		{
			specialAbilityTutorial.SetActive(false);	
		}

		if(weaponSelectTutorial.activeSelf)
		{
			weaponSelectTutorial.SetActive(false);	
		}

		// Orbital support is skipped while currency is 0, so in that case the drone tutorial opens
		// first.
		if(PlayerPrefs.GetInt("OrbitalSupportTutorial") == 0 && CurrencyExpManager.GetCurrencyCount() > 0)
		{
			orbitalSupportTutorial.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("SupportDroneTutorial") == 0)
		{
			supportDroneTutorial.SetActive(true);
		}
		else if(PlayerPrefs.GetInt("SpecialAbilityTutorial") == 0)
		{
			specialAbilityTutorial.SetActive(true);

		}
		else if(PlayerPrefs.GetInt("WeaponSelectTutorial") == 0)
		{
			weaponSelectTutorial.SetActive(true);
		}
		else
		{
			if(myGm != null)
				myGm.ChangeMode(UIScreen.UIScreenType.GameMainUI);
		}
	}

	public bool AllTutorialsShown()
	{
		int crystals = CurrencyExpManager.GetCurrencyCount();
		int orbitalSupportTutorialShow = PlayerPrefs.GetInt("OrbitalSupportTutorial", 0);
		int specialAbilityTutorialShow = PlayerPrefs.GetInt("SpecialAbilityTutorial", 0);
		int supportDroneTutorialShow =  PlayerPrefs.GetInt("SupportDroneTutorial", 0);
		int weaponSelectTutorialShow =  PlayerPrefs.GetInt("WeaponSelectTutorial", 0);
		
		// This mirrors that skip: with 0 crystals, an unset orbital flag and the other three flags
		// at 1, this returns true.
		if(orbitalSupportTutorialShow == 1 || (orbitalSupportTutorialShow == 0  && crystals == 0 ))
		{
			if(supportDroneTutorialShow == 1 && weaponSelectTutorialShow == 1 && specialAbilityTutorialShow == 1)
				return true;
		}
		return false;
	}
}
