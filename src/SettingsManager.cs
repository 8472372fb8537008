/*
 * Loads player settings from PlayerPrefs into public static fields in Awake, pushes them into the
 * optional UI widgets, and applies graphics, region and audio. UI callbacks read a widget, store
 * its value with an immediate PlayerPrefs.Save, then act on it: they set the AudioMixer's exposed
 * volume, forward the graphics level to a GraphicsSettingsHelper found in the scene, or raise a
 * static event for subscribers. The region choice is kept as a manual override key next to an
 * auto-detected best region, and dropdown index 8 means no fixed region. Volumes are applied one
 * frame after Awake through a coroutine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class SettingsManager : MonoBehaviour
{
    public GameObject graphicsDropdownGo;
    public Dropdown regionDropdown;

    public Slider volumeSoundsSlider;
    public Slider volumeMusicSlider;
    public Slider lookSensitivitySlider;
    public Toggle autoAimToggle;
    public Toggle autoFireToggle;
    public Toggle staticJoystickToggle;

    [Space(10)]
    public AudioMixer masterMixer;

    public delegate void AutoAimSettingsChangeAction(bool enabled);
    public delegate void AutoFireSettingsChangeAction(bool enabled);
    public delegate void LookSensSettingsChangeAction(float sens);
    public delegate void StaticJoystickSettingsChangeAction(bool enabled);

    public static event AutoAimSettingsChangeAction OnAutoAimSettingsChange;
    public static event AutoFireSettingsChangeAction OnAutoFireSettingsChange;
    public static event StaticJoystickSettingsChangeAction OnStaticJoystickSettingsChange;
    public static event LookSensSettingsChangeAction OnLookSensSettingsChange;

    private Dropdown graphicsDropdown;
    private GraphicsSettingsHelper gsh;

    /// <summary>
    /// Static so other code can read the current settings without a reference; every
    /// SettingsManager instance writes the same values.
    /// </summary>
    public static bool enableAutoAim;
    public static bool enableAutoFire;
    public static bool enableSounds;
    public static bool enableMusic;
    public static bool enableClicks;
    public static bool enableStaticJoystick;

    public static float lookSensitivity;
    public static float musicVolume;
    public static float soundsVolume;

    private string ENABLE_AUTO_AIM = "enableAutoAim";
    private string ENABLE_AUTO_FIRE = "enableAutoFire";
    private string ENABLE_STATIC_JOYSTICK = "enableStaticJoystick";

    private string LOOK_SENSITIVITY = "lookSensitivity";
    private string VOLUME_SOUNDS = "soundsVolume";
    private string VOLUME_MUSIC = "musicVolume";
    private string GRAPHICS_QUALITY = "graphicsQuality";

    /// <summary>
    /// The manual key holds an override only when it differs from the auto-detected region stored
    /// under the other key.
    /// </summary>
    private string REGION_KEY_MANUAL = "PUNCloudManualRegion";
    private string REGION_KEY_AUTO = "PUNCloudBestRegion";
    private string prefsRegionManual;

    public static int graphicsQualityLevel;

    private void Awake()
    {
        if (graphicsDropdownGo == null)
        {
            // Looking the object up by name is a fallback when the inspector field is empty; the
            // dropdown must have at least three options for the relabelling below.
            graphicsDropdownGo = GameObject.Find("GraphicsDropdown");
        }

        if (graphicsDropdownGo != null)
        {
            graphicsDropdown = graphicsDropdownGo.GetComponent<Dropdown>();

            graphicsDropdown.options[0].text = LocalisationManager.Translate("MinimumText");
            graphicsDropdown.options[1].text = LocalisationManager.Translate("MediumText");
            graphicsDropdown.options[2].text = LocalisationManager.Translate("MaximumText");
        }

        gsh = FindObjectOfType<GraphicsSettingsHelper>();
        // Defaults when a key is missing: quality 2 (highest), full volume 1, auto aim and auto
        // fire on, static joystick off, sensitivity 0.5.
        graphicsQualityLevel = PlayerPrefs.GetInt(GRAPHICS_QUALITY, 2);
        soundsVolume = PlayerPrefs.GetFloat(VOLUME_SOUNDS, 1f);
        musicVolume = PlayerPrefs.GetFloat(VOLUME_MUSIC, 1f);
        // Booleans are stored as ints, and any positive value reads as true.
        enableAutoAim = PlayerPrefs.GetInt(ENABLE_AUTO_AIM, 1) > 0 ? true : false;
        enableAutoFire = PlayerPrefs.GetInt(ENABLE_AUTO_FIRE, 1) > 0 ? true : false;
        enableStaticJoystick = PlayerPrefs.GetInt(ENABLE_STATIC_JOYSTICK, 0) > 0 ? true : false;
        lookSensitivity = PlayerPrefs.GetFloat(LOOK_SENSITIVITY, 0.5f);
        prefsRegionManual = PlayerPrefs.GetString(REGION_KEY_MANUAL, null);

        // Assigning isOn or value fires the widget's change event when the value differs, so
        // callbacks wired to those events may run during Awake.
        if (autoAimToggle != null)
        {
            autoAimToggle.isOn = enableAutoAim;
        }

        if (autoFireToggle != null)
        {
            autoFireToggle.isOn = enableAutoFire;
        }

        if (staticJoystickToggle != null)
        {
            staticJoystickToggle.isOn = enableStaticJoystick;
        }

        if (lookSensitivitySlider != null)
        {
            lookSensitivitySlider.value = lookSensitivity;
        }

        if (graphicsDropdown != null)
        {
            graphicsDropdown.value = graphicsQualityLevel;
        }

        if (volumeSoundsSlider != null)
        {
            volumeSoundsSlider.value = soundsVolume;
        }

        if (volumeMusicSlider != null)
        {
            volumeMusicSlider.value = musicVolume;
        }

        UpdateRegionSettings();
        // Applies graphics at once; nothing happens if no GraphicsSettingsHelper was found.
        SetGraphics(graphicsQualityLevel);
        // enableSounds has not been set by ApplySoundsVolume yet, because that runs a frame later
        // in AudioMixerCor; it sets both flags again from the volume.
        ApplyDemoModeMute();

        StartCoroutine(AudioMixerCor());
    }

    private System.Collections.IEnumerator AudioMixerCor()
    {
        // Resumes on the next frame, so the mixer volumes and the enableSounds and enableMusic
        // flags are set then rather than during Awake.
        yield return null;

        ApplySoundsVolume(soundsVolume);
        ApplyMusicVolume(musicVolume);
    }

    /// <summary>
    /// A slider callback that requires volumeSoundsSlider, whereas Awake tolerates a missing
    /// slider.
    /// </summary>
    public void SetSoundsVolume()
    {
        soundsVolume = volumeSoundsSlider.value;
        PlayerPrefs.SetFloat(VOLUME_SOUNDS, soundsVolume);
        PlayerPrefs.Save();

        ApplySoundsVolume(soundsVolume);
    }

    public void SetMusicVolume()
    {
        musicVolume = volumeMusicSlider.value;
        PlayerPrefs.SetFloat(VOLUME_MUSIC, musicVolume);
        PlayerPrefs.Save();

        ApplyMusicVolume(musicVolume);
    }

    public void SetSensitivity()
    {
        lookSensitivity = lookSensitivitySlider.value;
        PlayerPrefs.SetFloat(LOOK_SENSITIVITY, lookSensitivity);
        PlayerPrefs.Save();

        ApplyLookSensitivity(lookSensitivity);
    }

    public void ApplySoundsVolume(float _volume)
    {
        // Converts a linear 0–1 volume to decibels: 1 gives 0 dB and 0.5 about -6 dB. A volume of
        // 0.05 gives about -26 dB, which is below -25, so it becomes -80 with sounds off. A volume
        // of 0 gives negative infinity and lands in the same branch.
        float dBFSVolume = 20 * Mathf.Log10(_volume);

        if (dBFSVolume < -25)
        {
            dBFSVolume = -80;
            enableSounds = false;
        }
        else
        {
            enableSounds = true;
        }

        // Must follow the flag update, so clicks copy the slider-based flag before demo mode
        // forces sounds off.
        ApplyDemoModeMute();

        // soundsVol must be an exposed parameter of the mixer; SetFloat returns false otherwise.
        masterMixer.SetFloat("soundsVol", dBFSVolume);
    }

    /// <summary>
    /// Clicks follow the sounds flag, while the menu's demo mode keeps the other sounds off.
    /// </summary>
    private void ApplyDemoModeMute()
    {
        enableClicks = enableSounds;
        if (ObjectFinder.GetDemoMode())
        {
            enableSounds = false;
        }
    }

    /// <summary>
    /// Uses the same decibel mapping and -25 dB cutoff as sounds, but demo mode does not mute
    /// music.
    /// </summary>
    public void ApplyMusicVolume(float _volume)
    {
        float dBFSVolume = 20 * Mathf.Log10(_volume);

        if (dBFSVolume < -25)
        {
            dBFSVolume = -80;
            enableMusic = false;
        }
        else
        {
            enableMusic = true;
        }

        masterMixer.SetFloat("musicVol", dBFSVolume);
    }

    /// <summary>
    /// Does not store the value; SetSensitivity saves it first, and only subscribers of the event
    /// react.
    /// </summary>
    public void ApplyLookSensitivity(float _sensitivity)
    {
        if (OnLookSensSettingsChange != null)
        {
            OnLookSensSettingsChange.Invoke(_sensitivity);
        }
    }

    public void SetAutoAim()
    {
        enableAutoAim = autoAimToggle.isOn;
        // Stored as 1 or 0 to match the greater-than-zero test used when loading.
        PlayerPrefs.SetInt(ENABLE_AUTO_AIM, enableAutoAim ? 1 : 0);
        PlayerPrefs.Save();

        if (OnAutoAimSettingsChange != null)
        {
            OnAutoAimSettingsChange.Invoke(enableAutoAim);
        }
    }

    public void SetAutoFire()
    {
        enableAutoFire = autoFireToggle.isOn;
        PlayerPrefs.SetInt(ENABLE_AUTO_FIRE, enableAutoFire ? 1 : 0);
        PlayerPrefs.Save();

        if (OnAutoFireSettingsChange != null)
        {
            OnAutoFireSettingsChange.Invoke(enableAutoFire);
        }
    }

    public void SetStaticJoystick()
    {
        enableStaticJoystick = staticJoystickToggle.isOn;
        PlayerPrefs.SetInt(ENABLE_STATIC_JOYSTICK, enableStaticJoystick ? 1 : 0);
        PlayerPrefs.Save();

        if (OnStaticJoystickSettingsChange != null)
        {
            OnStaticJoystickSettingsChange.Invoke(enableStaticJoystick);
        }
    }

    /// <summary>
    /// Does nothing when no graphics dropdown was found in Awake.
    /// </summary>
    public void GraphicsDropdownValChange()
    {
        if (graphicsDropdown != null)
        {
            graphicsQualityLevel = graphicsDropdown.value;
            PlayerPrefs.SetInt(GRAPHICS_QUALITY, graphicsQualityLevel);
            PlayerPrefs.Save();
            SetGraphics(graphicsQualityLevel);
        }
    }

    public void RegionDropdownValChange()
    {
        if (regionDropdown != null)
        {
            int listNum = regionDropdown.value;

            // Index 8 is the entry with no region token, and choosing it clears the manual
            // override.
            if (listNum == 8)
            {
                PlayerPrefs.SetString(REGION_KEY_MANUAL, null);
            }
            else
            {
                string autoRegion = PlayerPrefs.GetString(REGION_KEY_AUTO, string.Empty);
                string regionToken = GetRegionToken(listNum);

                // Picking the region that matches the auto-detected one also clears the override,
                // so only a differing choice is stored.
                if (regionToken == autoRegion)
                {
                    PlayerPrefs.SetString(REGION_KEY_MANUAL, null);
                }
                else
                {
                    PlayerPrefs.SetString(REGION_KEY_MANUAL, regionToken);
                }
            }
            PlayerPrefs.Save();
        }
    }

    public void UpdateRegionSettings()
    {
        if (regionDropdown != null)
        {
            // Starts at index 8. An auto region is looked up for the AUTO label, and an unknown
            // token also maps to 8. For example, auto "ru" with no manual key selects index 3,
            // whose label gains the suffix.
            int listNum = 8;
            string autoRegion = PlayerPrefs.GetString(REGION_KEY_AUTO, string.Empty);
            if (!string.IsNullOrEmpty(autoRegion))
            {
                listNum = GetRegionNum(autoRegion);
                // Appends to the existing label, so each call adds another suffix; the dropdown
                // needs at least nine options.
                regionDropdown.options[listNum].text = regionDropdown.options[listNum].text + " (AUTO)";
            }

            // A manual override takes priority over the auto region for the selected value.
            if (!string.IsNullOrEmpty(prefsRegionManual))
            {
                int manualListNum = GetRegionNum(prefsRegionManual);
                regionDropdown.value = manualListNum;
                regionDropdown.captionText.text = regionDropdown.options[manualListNum].text;
            }
            else if (!string.IsNullOrEmpty(autoRegion))
            {
                regionDropdown.value = listNum;
                regionDropdown.captionText.text = regionDropdown.options[listNum].text;
            }
            else
            {
                regionDropdown.value = 8;
            }
        }
    }

    /// <summary>
    /// Maps indices 0–7 to region tokens, the inverse of GetRegionNum; any other index yields null.
    /// </summary>
    private string GetRegionToken(int listNum)
    {
        switch (listNum)
        {
            case 0:
                return "eu";

            case 1:
                return "us";

            case 2:
                return "sa";

            case 3:
                return "ru";

            case 4:
                return "asia";

            case 5:
                return "kr";

            case 6:
                return "au";

            case 7:
                return "in";

            default:
                return null;
        }
    }

    /// <summary>
    /// Unknown tokens and null fall to the default case and map to 8, the no-region index.
    /// </summary>
    private int GetRegionNum(string region)
    {
        switch (region)
        {
            case "eu":
                return 0;

            case "us":
                return 1;

            case "sa":
                return 2;

            case "ru":
                return 3;

            case "asia":
                return 4;

            case "kr":
                return 5;

            case "au":
                return 6;

            case "in":
                return 7;

            default:
                return 8;
        }
    }

    /// <summary>
    /// Level 2 enables shadows, weather and high-quality water, level 1 drops shadows, and level 0
    /// turns all three off. Any other level turns shadows and weather on and leaves water as it
    /// was.
    /// </summary>
    private void SetGraphics(int qualityLevel)
    {
        switch (qualityLevel)
        {
            case 2:
                EnableShadows(true);
                EnableWeather(true);
                EnableHighSettingsWater(true);
                break;

            case 1:
                EnableShadows(false);
                EnableWeather(true);
                EnableHighSettingsWater(true);
                break;

            case 0:
                EnableShadows(false);
                EnableWeather(false);
                EnableHighSettingsWater(false);
                break;

            default:
                EnableShadows(true);
                EnableWeather(true);
                break;
        }
    }

    /// <summary>
    /// Each of these wrappers skips the call when no GraphicsSettingsHelper was found in Awake.
    /// </summary>
    private void EnableShadows(bool enable)
    {
        if (gsh != null)
        {
            gsh.EnableShadows(enable);
        }
    }

    private void EnableWeather(bool enable)
    {
        if (gsh != null)
        {
            gsh.EnableWeather(enable);
        }
    }

    private void EnableHighSettingsWater(bool enable)
    {
        if (gsh != null)
        {
            gsh.EnableHighSettingsWater(enable);
        }
    }
}
