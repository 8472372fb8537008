using UnityEngine;
using Assets.Scripts.Common;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// Currency exp manager.
/// </summary>
public class CurrencyExpManager : MonoBehaviour {


	/// <summary>
	/// The _instance.
	/// </summary>
	static CurrencyExpManager _instance;
		

	/// <summary>
	/// The currency count.
	/// </summary>
	private int currencyCount;
	/// <summary>
	/// The experience count.
	/// </summary>
	private int experienceCount;
	/// <summary>
	/// The currency text.
	/// </summary>
	private Text currencyText;
	/// <summary>
	/// The max exp.
	/// </summary>
	private int maxExp;

	/// <summary>
	/// The temp string.
	/// </summary>
	private	string tempStr;

	/// <summary>
	/// The currency password.
	/// </summary>
	private	string ccPswd = "CURRENCY_KEY_PLACEHOLDER";
	/// <summary>
	/// The experience password.
	/// </summary>
	private	string expPswd = "EXPERIENCE_KEY_PLACEHOLDER";
	/// <summary>
	/// The pp c key.
	/// </summary>
	private	string ppCKey = "networkPingStats";
	/// <summary>
	/// The pp e key.
	/// </summary>
	private	string ppEKey = "networkDnsStats";

    
    /// <summary>
    /// On crystals changed
    /// </summary>
    /// <param name="count"></param>
    public delegate void ChangeCrystalsCountEvent(int count);
    /// <summary>
    /// Raised only after a successful currency change, with the signed delta rather than the new
    /// total.
    /// </summary>
    public static event ChangeCrystalsCountEvent OnChangeCrystalsCount;
        

	/// <summary>
	/// Finds the elements.
	/// </summary>
	void FindElements()	{
		currencyText = ObjectFinder.CrystalCountText();
		if (!PlayerPrefs.HasKey(ppCKey))	{
			InstanceSetCurrencyCount(0);
		}
		if (!PlayerPrefs.HasKey(ppEKey))	{
			InstanceSetExperienceCount(0);
		}
		currencyCount = InstanceGetCurrencyCount();
		experienceCount = InstanceGetExperienceCount();

		if (currencyText != null)	{
			currencyText.text = currencyCount.ToString();
		}

	}
				
	/// <summary>
	/// Changes the currency count.
	/// </summary>
	/// <param name="changeCount">Change count.</param>
	public void InstanceChangeCurrencyCount(int changeCount)	{
		// Re-reads storage first, so the change applies to the persisted total and not to a cached
		// field.
		currencyCount = InstanceGetCurrencyCount();
		// A change that would take the total below zero is dropped with no notification or event,
		// but the label is still refreshed below.
		if (currencyCount + changeCount >= 0)	{
			currencyCount = currencyCount + changeCount;
			InstanceSetCurrencyCount(currencyCount);
			// A zero delta counts as a loss here and shows the MinusCrystal notification with text
			// "0".
			if (changeCount > 0)	{
				NotificationsManager.ShowNotification(NotificationsManager.NotificationType.PlusCrystal, "+" + changeCount.ToString());
			}	else	{
				NotificationsManager.ShowNotification(NotificationsManager.NotificationType.MinusCrystal, changeCount.ToString());
			}
            if (OnChangeCrystalsCount != null)
            {
                OnChangeCrystalsCount(changeCount);
            }
		}
		if (currencyText != null)	{
			currencyText.text = currencyCount.ToString();
		}
	}

	/// <summary>
	/// Changes the experience count.
	/// </summary>
	/// <param name="changeCount">Change count.</param>
	public void InstanceChangeExperienceCount(int changeCount)	{
		maxExp = ExperienceVisualizer.maxExperience;
		experienceCount = InstanceGetExperienceCount();
		
		// A change that would make experience negative is ignored, yet the visualiser is still
		// updated with the stored value.
		if (experienceCount + changeCount >= 0)	{
			experienceCount = experienceCount + changeCount;
			// maxExperience of zero or less means no cap; otherwise 950 plus 100 with a cap of
			// 1000 stores 1000.
			if (maxExp > 0)	{
				experienceCount = experienceCount > maxExp ? maxExp : experienceCount;
			}
			InstanceSetExperienceCount(experienceCount);
		}
		ExperienceVisualizer.UpdateExperienceVisualisation(experienceCount, true);
	}
		
	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
	public int InstanceGetCurrencyCount()	{
		// The key is the stored password plus MenuManager.MidState, so changing either makes
		// earlier saved values decrypt differently.
		tempStr = B64X.Decrypt(PlayerPrefs.GetString(ppCKey), ccPswd + MenuManager.MidState);		
		// Any decrypted text without digits reads as 0; the first run of digits is taken, so the
		// prefix must contain no digits.
		return ReadString(tempStr);
	}

	/// <summary>
	/// Gets the count.
	/// </summary>
	/// <returns>The count.</returns>
	public int InstanceGetExperienceCount()	{
		tempStr = B64X.Decrypt(PlayerPrefs.GetString(ppEKey), expPswd + MenuManager.EndState);		
		return ReadString(tempStr);
	}

	/// <summary>
	/// Sets the count.
	/// </summary>
	/// <param name="_count">Count.</param>
	public void InstanceSetCurrencyCount(int _count)	{
		tempStr = B64X.Encrypt(MakeString(_count), ccPswd + MenuManager.MidState);
		PlayerPrefs.SetString(ppCKey, tempStr);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the count.
	/// </summary>
	/// <param name="_count">Count.</param>
	public void InstanceSetExperienceCount(int _count)	{
		// The cap is applied here too, so direct setters such as the cloud sync cannot store more
		// than maxExperience.
		maxExp = ExperienceVisualizer.maxExperience;
		if (maxExp > 0)	{
			_count = _count > maxExp ? maxExp : _count;
		}
		tempStr = B64X.Encrypt(MakeString(_count), expPswd + MenuManager.EndState);
		PlayerPrefs.SetString(ppEKey, tempStr);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Instances the read cloud data.
	/// </summary>
	/// <param name="_clodData">Clod data.</param>
	void InstanceReadCloudData(string _clodData)	{

		char delimiter = '|';
		string[] tempArray = _clodData.Split(delimiter);

		int count = tempArray.Length;
		string expMemberStr = null;
		// The level is field index 9 of a pipe-separated record; with fewer than ten fields it
		// defaults to "0".
		if (count > 9)	{
			expMemberStr = tempArray[9];
		}
		if (expMemberStr == null)	{
			expMemberStr = "0";
		}

		// float.Parse uses the current culture and throws on text that is not a number.
		float cloudLevel = float.Parse(expMemberStr);
		float intLevel = ExperienceVisualizer.GetLevelFloat();

		// Cloud data can only raise the level; a lower or equal cloud level leaves local
		// experience untouched.
		if (cloudLevel > intLevel)	{
			int newExp = ExperienceVisualizer.GetExpCount(cloudLevel);
			InstanceSetExperienceCount(newExp);
			ExperienceVisualizer.UpdateExperienceVisualisation(newExp, false);
		}
	}

		
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static CurrencyExpManager instance {
		get	{
			if (_instance == null)	{
				_instance = (CurrencyExpManager) FindObjectOfType(typeof(CurrencyExpManager));
				if (_instance == null)	{
					GameObject o = Instantiate(Resources.Load<GameObject>("CurrencyExpManager"));
					_instance = o.GetComponent<CurrencyExpManager>();
					o.name = "(singleton) " + typeof(CurrencyExpManager).ToString();
					DontDestroyOnLoad(o);
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Reads the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="stringVal">String value.</param>
	int ReadString(string stringVal)	{
		Match matching = Regex.Match(stringVal, @"(\d+)");
		if (matching.Success)	{
			return int.Parse(matching.Groups[1].Value);
		}	else	{
			return 0;
		}
	}	
	
	/// <summary>
	/// Makes the string.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="count">Count.</param>
	string MakeString(int count)	{
		// ReadString takes the first digits it finds, so this prefix must stay free of digits.
		return "DxtgfnQybF" + count;
	}
	
	#region static methods	
	/// <summary>
	/// Changes the currency count.
	/// </summary>
	/// <param name="count">Count.</param>
	public static void ChangeCurrencyCount(int count)	{
		instance.InstanceChangeCurrencyCount(count);
	}
	
	/// <summary>
	/// Changes the experience count.
	/// </summary>
	/// <param name="count">Count.</param>
	public static void ChangeExperienceCount(int count)	{
		instance.InstanceChangeExperienceCount(count);
	}
	
	/// <summary>
	/// Gets the currency count.
	/// </summary>
	/// <returns>The currency count.</returns>
	public static int GetCurrencyCount ()	{
		return instance.InstanceGetCurrencyCount();
	}


	/// <summary>
	/// Gets the experience count.
	/// </summary>
	/// <returns>The experience count.</returns>
	public static int GetExperienceCount ()	{
		return instance.InstanceGetExperienceCount();
	}

	/// <summary>
	/// Creates the cloud data.
	/// </summary>
	/// <returns>The cloud data.</returns>
	public static string CreateCloudData()	{
		// Holds only the level as a float, not the pipe-separated layout that ReadCloudData
		// parses.
		return ExperienceVisualizer.GetLevelFloat().ToString();
	}

	/// <summary>
	/// Reads the cloud data.
	/// </summary>
	/// <param name="_data">Data.</param>
	public static void ReadCloudData(string _data)	{
		instance.InstanceReadCloudData(_data);
	}

	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public static void Initialise()	{
		// Creates the stored keys with value 0 when they are absent, so later reads decrypt a real
		// value.
		instance.FindElements();
	}
	#endregion	
}
