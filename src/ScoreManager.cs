using UnityEngine;
using Assets.Scripts.Common;
using System.Text.RegularExpressions;
using UnityEngine.UI;


public class ScoreManager : MonoBehaviour {


	string scoreStringEncrypted;
	string scoreStringDecrypted;
	Text scoreText;

	static ScoreManager _instance;

	/// <summary>
	/// Finds the elements.
	/// </summary>
	void FindElements()	{
		// Throws if no object named "MainScoreText" exists; also resets the score on every
		// Initialise.
		scoreText = GameObject.Find("MainScoreText").GetComponent<Text>();
		InstanceResetScore();
	}

	public void InstanceResetScore()	{
		// The score is held only in memory as encoded text, so it is not kept across runs.
		scoreStringEncrypted = B64X.Encode("scr:0");
		VisualiseScore(0);
	}

	public void InstanceChangeScore(int plusScore)	{
		// Goes through the static accessor, which reads the singleton's state and not necessarily
		// this instance's.
		int oldScore = GetScore();
		int newScore = oldScore + plusScore;
		scoreStringDecrypted = "scr:" + newScore;
		scoreStringEncrypted = B64X.Encode(scoreStringDecrypted);
		VisualiseScore(newScore);
	}

	public int InstanceGetScore()	{
		scoreStringDecrypted = B64X.Decode(scoreStringEncrypted);
		// Only digits are matched, so a negative total such as "scr:-5" reads back as 5.
		Match matching = Regex.Match(scoreStringDecrypted, @"(\d+)");
		if (matching.Success)	{
			return int.Parse(matching.Groups[1].Value);
		}	else	{
			return 0;
		}				
	}

	private void VisualiseScore(int score)	{
		if (scoreText != null)	{
			scoreText.text = score.ToString();
		}
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ScoreManager instance {
		get	{
			if (_instance == null)	{
				_instance = (ScoreManager) FindObjectOfType(typeof(ScoreManager));
				if (_instance == null)	{
					GameObject o = Instantiate(Resources.Load<GameObject>("ScoreManager"));
					_instance = o.GetComponent<ScoreManager>();
					o.name = "(singleton) " + typeof(ScoreManager).ToString();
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
		return "CrystalsCount:" + count;
	}


	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public static void Initialise()	{
		instance.FindElements();
	}

	#region static methods	
	/// <summary>
	/// Changes the score.
	/// </summary>
	/// <param name="count">Count.</param>
	public static void ChangeScore(int count)	{
		instance.InstanceChangeScore(count);
	}
		
	/// <summary>
	/// Gets the score.
	/// </summary>
	/// <returns>The score.</returns>
	public static int GetScore ()	{
		return instance.InstanceGetScore();
	}

	#endregion	
}
