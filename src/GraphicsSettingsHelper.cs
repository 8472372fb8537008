using UnityEngine;

/// <summary>
/// Applies the parts of a graphics level to the scene: the renderers' shadows, the weather cycle
/// and the high-quality water, which swaps with the simple one.
/// </summary>
public class GraphicsSettingsHelper : MonoBehaviour
{
	public Renderer[] shadowRenderers;
	public WeatherManager weatherManager;
	public GameObject highSettingsWater;
	public GameObject lowSettingsWater;

	public void EnableShadows(bool enable)
	{
		for (int i = 0; i < shadowRenderers.Length; i++)
		{
			shadowRenderers[i].shadowCastingMode = enable ? UnityEngine.Rendering.ShadowCastingMode.On : UnityEngine.Rendering.ShadowCastingMode.Off;
		}
	}

	public void EnableWeather(bool enable)
	{
		if (weatherManager != null)
		{
			weatherManager.EnableWeatherManager(enable);
		}
	}

	public void EnableHighSettingsWater(bool enable)
	{
		if (highSettingsWater != null)
		{
			highSettingsWater.SetActive(enable);
		}
		if (lowSettingsWater != null)
		{
			lowSettingsWater.SetActive(!enable);
		}
	}
}
