/*
 * Shows one item stat as rich text plus an optional pair of base and bonus sliders, and hides the
 * panel when the value is empty or zero. The int and Vector2 overloads feed the float overload,
 * where bonus is given as a fraction of the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoPanel : MonoBehaviour
{
	private string bonusString = string.Empty;

	private string colorString = string.Empty;

	public Text infoText;

	public Slider statsSliderBase;

	public Slider statsSliderBonus;

	public Image statsSliderBonusImage;

	private string colorStringGood = "<color=#059400>";

	private string colorStringBad = "<color=#e10808>";

	public Color colorBonusPlus = Color.green;

	public Color colorBonusMinus = Color.red;

	public void Initialize(string info)
	{
		infoText.supportRichText = true;
		if (string.IsNullOrEmpty(info))
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		infoText.text = info;
	}

	public void Initialize(int info, float bonus = 0f)
	{
		Initialize((float)info, bonus);
	}

	public void Initialize(Vector2 infoV2, float bonus = 0f)
	{
		if (infoV2 == Vector2.zero)
		{
			Initialize(0f);
		}
		else
		{
			// A non-zero vector maps to 100 − (x + y) × 10. For example, (1, 2) gives 70.
			Initialize(100f - (infoV2.x + infoV2.y) * 10f, bonus);
		}
	}

	public void Initialize(float info, float bonus = 0f)
	{
		if (info == 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		// The fraction becomes an absolute amount. For example, info 40 with bonus 0.25 gives 10
		// and the text "40 [+10]".
		bonus = Mathf.RoundToInt(info * bonus);
		if (infoText != null)
		{
			if (bonus == 0f)
			{
				// A null bonusString concatenates as empty, so the text is just the value followed
				// by a space.
				bonusString = null;
			}
			else if (bonus > 0f)
			{
				colorString = colorStringGood;
				bonusString = colorString + "[+" + bonus.ToString() + "]</color>";
			}
			else
			{
				colorString = colorStringBad;
				bonusString = colorString + "[" + bonus.ToString() + "]</color>";
			}
			infoText.text = info.ToString() + " " + bonusString;
		}
		// A positive bonus stretches the bonus slider past the base. A negative bonus shrinks the
		// base to info + bonus and leaves the bonus slider at the original value in the minus
		// colour.
		if (statsSliderBase != null)
		{
			if (bonus == 0f)
			{
				statsSliderBase.value = info;
				statsSliderBonus.value = 0f;
			}
			else if (bonus > 0f)
			{
				statsSliderBase.value = info;
				statsSliderBonus.value = info + bonus;
				statsSliderBonusImage.color = colorBonusPlus;
			}
			else
			{
				statsSliderBase.value = info + bonus;
				statsSliderBonus.value = info;
				statsSliderBonusImage.color = colorBonusMinus;
			}
		}
	}
}
