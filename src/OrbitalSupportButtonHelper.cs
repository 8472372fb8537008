/*
 * Drives a cooldown button for orbital support. Update drains a 60-second timer and fills the
 * cooldown image, then marks the button ready with a flash. Pressing while ready switches the game
 * manager to the orbital support screen; pressing early flashes an error. ResetCooldown restarts
 * the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OrbitalSupportButtonHelper : MonoBehaviour
{
	/// <summary>
	/// Guards FindComponents so the child images are looked up only once.
	/// </summary>
	private bool activated = false;

	private bool isReady;

    private Image cooldownImage;
    private Image flashImage;
	private Image errorImage;

	private GameManager gameManager;
	private float timeLeft;
	private float cooldownTime = 60.0f;
	private float fillProportion;
	
	private void Awake()
	{
		FindComponents();
		ResetCooldown();
	}

	private void OnEnable()
	{
		flashImage.gameObject.SetActive(false);
		errorImage.gameObject.SetActive(false);
	}

	public void CallOrbitalSupport()
	{
		if (isReady)
		{
		   gameManager.ChangeMode(UIScreen.UIScreenType.GameOrbitalSupportUI);
		}
		else
		{
			VisualiseError();
		}
	}

	void Update()
	{
		if (timeLeft > 0)
		{
			timeLeft -= Time.deltaTime;

			// Example: with 15 s left of 60, the fill is (60 - 15) / 60 = 0.75.
			fillProportion = (cooldownTime - timeLeft) / cooldownTime;
			cooldownImage.fillAmount = fillProportion;

		}
		else
		{
			// Returning once ready keeps SetReady, and its flash, from firing every frame.
			if (isReady)
			{
				return;
			}

			SetReady();
		}


	}

	private void SetReady()
	{
		isReady = true;

		StartCoroutine(ShowFlashEffect(flashImage));
	}

	public void VisualiseError()
	{
	
			StartCoroutine(ShowFlashEffect(errorImage));	
	}

	public void ResetCooldown()
	{
		timeLeft = cooldownTime;

		isReady = false;
	}

	private IEnumerator ShowFlashEffect(Image image)
	{
		image.gameObject.SetActive(true);

		CanvasGroup canvasGroup = image.GetComponent<CanvasGroup>();

		float currentFlashTime = 0.0f;
		float flashTime = 0.5f;

		while (currentFlashTime < flashTime)
		{
			// Alpha falls linearly from 1 toward 0 over half a second, and then the image is
			// hidden.
			canvasGroup.alpha = (flashTime - currentFlashTime) / (flashTime);

			currentFlashTime += Time.deltaTime;
			yield return null;
		}

		image.gameObject.SetActive(false);
	}

	private void FindComponents()
	{
		if (activated)
			return;

		activated = true;


		gameManager = ObjectFinder.GetGameManager();

		// Includes inactive children, so the hidden flash and error images are still found by
		// name.
		Transform[] transforms = transform.GetComponentsInChildren<Transform>(true);

		foreach(Transform target in transforms)
		{
			if(target.name == "CooldownImage")
			{
				cooldownImage = target.GetComponent<Image>();
			}

			if(target.name == "FlashImage")
			{
				flashImage = target.GetComponent<Image>();
			}

			if(target.name == "ErrorImage")
			{
				errorImage = target.GetComponent<Image>();
			}
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

}
