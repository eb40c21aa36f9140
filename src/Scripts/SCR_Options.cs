/*
 * Backs an options menu. Start fills the resolution dropdown from the display's supported
 * resolutions and selects the current one. The UI callbacks only write choices to PlayerPrefs.
 * Apply reads them back and sets quality, fullscreen, resolution and mixer volumes, so nothing
 * changes until Apply runs, and Apply depends on Start having filled resolutions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;

public class SCR_Options : MonoBehaviour
{
    /// <summary>
    /// Dropdown indices map one to one into this array, which the stored Resolution index relies
    /// on.
    /// </summary>
    Resolution [] resolutions;
    public TMP_Dropdown rDropdown;
    public AudioMixerGroup music;
    public AudioMixerGroup sfx;
   

    // Start is called before the first frame update
    void Start()
    {
        resolutions = Screen.resolutions;

        rDropdown.ClearOptions();

        List<string> options = new List<string>();

        int position = 0;

        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;
            options.Add(option);

            // Matches on width and height only; when several entries share a size, the last one
            // found is selected.
            if(resolutions[i].width == Screen.currentResolution.width && resolutions[i].height == Screen.currentResolution.height)
            {
                position = i;
            }
        }

        rDropdown.AddOptions(options);
        rDropdown.value = position;
        rDropdown.RefreshShownValue();
    }

    public void SetQuality(int index)
    {
        PlayerPrefs.SetInt("Quality", index);
        print("Quality: " + index);
    }
    
    public void SetResolution(int index)
    {
        PlayerPrefs.SetInt("Resolution", index);
    }

    public void FullScreen(bool fs)
    {
        if( fs)
        {
            PlayerPrefs.SetInt("Fullscreen", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Fullscreen", 0);
        }
    }

    public void AdjustMusic (float v)
    {
        PlayerPrefs.SetFloat("Music", v);
    }

    public void AdjustSFX(float v)
    {
        PlayerPrefs.SetFloat("SFX", v);
    }

   public void Apply()
    {
        // Keeps the current quality level if none has been saved.
        QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("Quality", QualitySettings.GetQualityLevel()));

        bool fs;

        // With no saved value, the current fullscreen state is kept.
        if (PlayerPrefs.GetInt("Fullscreen", Screen.fullScreen ? 1 : 0) == 1)
        {
            Screen.fullScreen = true;
            fs = true;
        }
        else
        {
            Screen.fullScreen = false;
            fs = false;
        }

        // Falls back to the dropdown's current selection when no resolution was saved.
        Resolution selectedResolution = resolutions[PlayerPrefs.GetInt("Resolution", rDropdown.value)];

        Screen.SetResolution(selectedResolution.width, selectedResolution.height, fs);

        // GetFloat with no default reads 0 for a volume that was never saved; the stored value
        // goes straight into the exposed mixer parameter.
        music.audioMixer.SetFloat("musicVol", PlayerPrefs.GetFloat("Music"));
        sfx.audioMixer.SetFloat("sfxVol", PlayerPrefs.GetFloat("SFX"));
    }
}
