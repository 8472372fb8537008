/*
 * Flashes the main light in bursts of lightning, plays a random thunder sound when sounds are
 * enabled, then waits before the next burst. The calm intensity is read on enable and restored on
 * disable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherManagerStorm : MonoBehaviour
{	public float maxStepTime;
	public Light mainGameLight;
	public AudioSource[] thunderSounds;

	float effectOffLightPower;
	float effectOnLightPower;
	float partTime;
	float lifetime;
	float ratio;
	float sunTime;
	float lightningTime = 0.3f;

	private void OnEnable()
	{
		effectOffLightPower = mainGameLight.intensity;

		StartCoroutine(StormEffectCor());
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		// A flash cut short leaves the light calm again.
		mainGameLight.intensity = effectOffLightPower;
	}

	float GetNextRainTime()
	{
		return Random.Range(0.7f, 1.2f) * maxStepTime;
	}

	IEnumerator StormEffectCor()
	{
		while (true)
		{
			lifetime = 0;
			// The integer Range excludes its upper bound, so each burst has 2 or 3 flashes.
			int numOfLightings = Random.Range(2, 4);

			for (int i = 0; i < numOfLightings; i++)
			{
				lifetime = 0;
				partTime = Random.Range(0.5f, 1.5f) * lightningTime;
				// Each flash adds 5 to 10 times the calm intensity at its peak.
				effectOnLightPower = Random.Range(5f, 10f) * effectOffLightPower;

				while (lifetime < partTime)
				{
					// The cosine rises from about 0 to 1 at the middle of the flash and falls
					// back, so the peak intensity is calm plus the flash power.
					ratio = 1f * Mathf.Cos(3.14f * (lifetime / partTime - 0.5f));

					mainGameLight.intensity = effectOffLightPower + effectOnLightPower * ratio;

					lifetime += Time.deltaTime;
					yield return null;
				}
			}

			if (SettingsManager.enableSounds)
			{
				int randomIndex = Random.Range(0, thunderSounds.Length);

				// Empty slots in the sound array are skipped.
				if (thunderSounds[randomIndex] != null)
				{
					thunderSounds[randomIndex].Play();
				}
			}

			// The calm gap lasts between 0.7 and 1.2 times maxStepTime.
			sunTime = GetNextRainTime();
			lifetime = 0;

			mainGameLight.intensity = effectOffLightPower;

			while (lifetime < sunTime)
			{
				yield return null;
				lifetime += Time.deltaTime;
			}
		}
	}
}
