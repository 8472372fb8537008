/*
 * Shows a screen-space health bar and, when changeColors is set, tints its fill by health: above
 * half it blends from the middle colour toward the max colour, and at or below half it blends from
 * the min colour toward the middle colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSliderScreen : HealthSlider
{
	public bool changeColors;

	public Color MaxHealthColor = new Color(0f, 1f, 0f, 0.5f);

	public Color MiddleHealthColor = new Color(1f, 1f, 0f, 0.5f);

	public Color MinHealthColor = new Color(1f, 0f, 0f, 1f);

	private Image healthSliderUiFillImage;

	public override void SetValue(bool show, float health, float maxHealth)
	{
		base.SetValue(show, health, maxHealth);
		if (changeColors)
		{
			// With maxHealth 100, health 75 gives t = 25 / 50 = 0.5, halfway between middle and
			// max. Health 25 gives t = 0.5, halfway between min and middle.
			if (health > maxHealth / 2f)
			{
				healthSliderUiFillImage.color = Color.Lerp(MiddleHealthColor, MaxHealthColor, (health - maxHealth / 2f) / (maxHealth / 2f));
			}
			else
			{
				healthSliderUiFillImage.color = Color.Lerp(MinHealthColor, MiddleHealthColor, health / (maxHealth / 2f));
			}
		}
	}

	protected override void FindComponents()
	{
		base.FindComponents();
		if (changeColors)
		{
			// Searches inactive children too; if several are named HealthSliderFill, the last one
			// found wins.
			Transform[] componentsInChildren = transform.GetComponentsInChildren<Transform>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i].name == "HealthSliderFill")
				{
					healthSliderUiFillImage = componentsInChildren[i].GetComponent<Image>();
				}
			}
		}
	}
}
