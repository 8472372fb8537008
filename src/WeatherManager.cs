/*
 * Runs an endless sun-and-rain cycle on a coroutine started each time the component is enabled.
 * During rain, the light fades from off to on power over a tenth of the rain time, the effect runs
 * for eight tenths, and the light fades back over the last tenth. Emission is then cut, and the
 * effect stays active until the longest particle lifetime has passed. MyParticleSystem remembers
 * each emitter's starting rate so it can be zeroed and restored. EnableWeatherManager stops the
 * cycle and resets the light and effect when disabling.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeatherManager : MonoBehaviour
{	public float maxStepTime;
	public GameObject weatherEffect;
	public Light mainGameLight;
	public float effectOffLightPower;
	public float effectOnLightPower;

	List<MyParticleSystem> particleEmitters = new List<MyParticleSystem>();
	bool isRain;

	float nextRainTime;
	float partTime;
	float endTime;
	float lifetime;
	float rainTime;
	float sunTime;
	float LightPower;
	float difLightPower;

	float psDisableLifetime;
	float maxPsLifeTime;

	void OnEnable()
	{
		// Worked example: with off power 1.2 and on power 0.4, this is 0.8.
		difLightPower = effectOffLightPower - effectOnLightPower;

		ParticleSystem[] emitters = weatherEffect.GetComponentsInChildren<ParticleSystem>(true);

		// The emitters are wrapped once, at the first enable, while they still emit at their
		// own rates.
		if (particleEmitters.Count == 0)
		{
			for (int i = 0; i < emitters.Length; i++)
			{
				particleEmitters.Add(new MyParticleSystem(emitters[i]));

				// Only the constant start lifetime is considered; this is how long to wait for the
				// last particles after emission stops.
				if (emitters[i].main.startLifetime.constant > maxPsLifeTime)
				{
					maxPsLifeTime = emitters[i].main.startLifetime.constant;
				}
			}
		}

		weatherEffect.SetActive(false);

		StartCoroutine(WeatherChangeCor());
	}

	System.Collections.IEnumerator WeatherChangeCor()
	{
		while (true)
		{
			//Sun period
			sunTime = GetNextRainTime();
			lifetime = 0;
			LightPower = effectOffLightPower;
			mainGameLight.intensity = LightPower;

			yield return new WaitForSeconds(sunTime);

			//Rain period
			rainTime = GetNextRainTime();
			lifetime = 0;

			//part 1 - fade start light
			partTime = rainTime / 10;

			while (lifetime < partTime)
			{
				// Halfway through, with the values above, the intensity is 1.2 - 0.8 * 0.5 = 0.8.
				LightPower = effectOffLightPower - difLightPower * (lifetime / partTime);
				mainGameLight.intensity = LightPower;
				yield return null;
				lifetime += Time.deltaTime;
			}

			//part 3 - enable rain particles
			for (int i = 0; i < particleEmitters.Count; i++)
			{
				particleEmitters[i].EnablePS();
			}

			weatherEffect.SetActive(true);

			lifetime = 0;
			partTime = rainTime / 10;

			// Keeps the rain going for eight tenths of the rain time.
			while (lifetime < partTime * 8)
			{
				yield return null;
				lifetime += Time.deltaTime;
			}

			lifetime = 0;
			partTime = rainTime / 10;

			//part 6 - light to start
			while (lifetime < partTime)
			{
				LightPower = effectOnLightPower + difLightPower * (lifetime / partTime);
				mainGameLight.intensity = LightPower;
				yield return null;
				lifetime += Time.deltaTime;
			}

			//part 7 - disable particle emitters
			for (int i = 0; i < particleEmitters.Count; i++)
			{
				// Existing particles keep falling; only new emission stops.
				particleEmitters[i].DisableEmission();
			}

			//part 8 - wait of disabling particle alive
			lifetime = 0;

			while (lifetime < maxPsLifeTime)
			{
				yield return null;
				lifetime += Time.deltaTime;
			}

			//part 9 - deactivate weather effect
			weatherEffect.SetActive(false);
		}
	}

	public void EnableWeatherManager(bool enable)
	{
		if (!enable && this.enabled)
		{
			StopAllCoroutines();

			weatherEffect.SetActive(false);
			mainGameLight.intensity = effectOffLightPower;

			// Turning the component back on calls OnEnable again, which restarts the cycle from a
			// sun period.
			this.enabled = false;
		}

		if (enable && !this.enabled)
		{
			this.enabled = true;
		}
	}

	float GetNextRainTime()
	{
		// Gives a period between 0.6 and 1 times maxStepTime; with maxStepTime 100, that is 60 to
		// 100 seconds.
		nextRainTime = Random.Range(0.6f, 1f) * maxStepTime;

		return nextRainTime;
	}
}

public class MyParticleSystem
{
	public ParticleSystem ps;
	ParticleSystem.EmissionModule emissionModule;
	float startEmRate;

	public MyParticleSystem(ParticleSystem newPs)
	{
		ps = newPs;
		emissionModule = ps.emission;
		startEmRate = emissionModule.rateOverTime.constant;
	}

	public void DisableEmission()
	{
		emissionModule.rateOverTime = 0;
	}

	public void EnablePS()
	{
		emissionModule.enabled = true;
		emissionModule.rateOverTime = startEmRate;

	}
}
