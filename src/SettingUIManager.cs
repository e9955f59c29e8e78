/*
 * Fills the settings screen's quality, resolution, fullscreen, motion blur, mouse and volume
 * controls from the engine and GlobalSettings. It records the player's picks as they change and
 * applies them together when Apply is called. OnEnable reads the distinct screen sizes into
 * _resolutions and resets the controls to the live values. Start then builds the dropdown options
 * and hooks up the change listeners. Unity runs OnEnable before Start, so _resolutions is filled
 * before SetupResolutionDropDown reads it. The _selected fields hold pending choices, and only
 * ApplyGraphicsSettings passes them to the engine.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using TMPro;

public class SettingUIManager : MonoBehaviour
{
    [Header("Graphics")]
    public TMP_Dropdown QualityDropDown;

    public TMP_Dropdown ResolutionDropDown;

    public Toggle FullscreenToggle;

    public Toggle MotionBlurToggle;

    [Header("Mouse")]
    public Slider MouseSensitivitySlider;

    [Header("Audio")]
    public Slider MasterVolumeSlider;

    public AudioMixer MasterAudioMixer;

    /// <summary>
    /// Name of the exposed mixer parameter that SetMasterVolumeOnMixer writes.
    /// </summary>
    private string _masterVolumeMixerName = "MasterVolume";

    /// <summary>
    /// Holds -1 until the dropdowns are refreshed. For resolution, a -1 afterwards means the
    /// current size was not found in the list.
    /// </summary>
    private int _selectedQualityIndex = -1;

    private int _selectedResolutionIndex = -1;

    private bool _selectedIsFullscreen = true;

    private Resolution[] _resolutions;

    private void Start()
    {
        Debug.Log(String.Format("Initial resolution '{0}', Fullscreen = '{1}', FullscreenMode = '{2}'", Screen.currentResolution, Screen.fullScreen, Screen.fullScreenMode));

        SetupQualityDropDown();
        SetupMotionBlur();
        SetupResolutionDropDown();
        SetupFullscreenToggle();
        // This also pushes the saved volume into the mixer at start, not only on Apply.
        SetupMasterAudioSlider();
    }

    private void SetupMotionBlur()
    {
        MotionBlurToggle.isOn = GlobalSettings.MotionBlurEnabled;
    }

    private void SetupMasterAudioSlider()
    {
        var masterVolume = GlobalSettings.MasterVolume;
        MasterVolumeSlider.value = masterVolume;
        SetMasterVolumeOnMixer(masterVolume);
    }

    private void OnEnable()
    {
        // Each enable re-reads the sizes and resets the controls to the live values, which
        // discards any picks that were not applied.
        _resolutions = GetDistinctResolutionsWithoutRefreshRate();
        RefreshQualityDropdown();
        RefreshResolutionDropdown();
        RefreshFullscreenToggle();

        RefreshMouseSensitivitySlider();
    }

    private void RefreshMouseSensitivitySlider()
    {
        MouseSensitivitySlider.value = GlobalSettings.LookSensitivity;
    }

    private void RefreshResolutionDropdown()
    {
        int currentIndex = GetCurrentResolutionIndex();
        _selectedResolutionIndex = currentIndex;
        ResolutionDropDown.value = currentIndex;
    }

    private void RefreshFullscreenToggle()
    {
        _selectedIsFullscreen = Screen.fullScreen;
        FullscreenToggle.isOn = Screen.fullScreen;
    }

    private void RefreshQualityDropdown()
    {
        _selectedQualityIndex = QualitySettings.GetQualityLevel();
        QualityDropDown.value = QualitySettings.GetQualityLevel();
    }

    private void SetupFullscreenToggle()
    {
        // The toggle only records the choice. Nothing changes on screen until Apply.
        FullscreenToggle.onValueChanged.AddListener((selected) =>
        {
            _selectedIsFullscreen = selected;
        });
        RefreshFullscreenToggle();
    }

    private void SetupResolutionDropDown()
    {
        ResolutionDropDown.ClearOptions();

        var resolutionOptions = new System.Collections.Generic.List<TMP_Dropdown.OptionData>();
        foreach (var resolution in _resolutions)
        {
            // Options are added in _resolutions order, so a dropdown index is also an index into
            // _resolutions.
            resolutionOptions.Add(new TMP_Dropdown.OptionData($"{resolution.width}x{resolution.height}"));
        }
        ResolutionDropDown.options = resolutionOptions.ToList();
        ResolutionDropDown.onValueChanged.AddListener((index) =>
        {
            _selectedResolutionIndex = index;
        });
        RefreshResolutionDropdown();
    }

    private int GetCurrentResolutionIndex()
    {
        // Matches width and height only, because _resolutions holds no refresh rates. The first
        // match wins.
        for (int i = 0; i < _resolutions.Count(); i++)
        {
            if (_resolutions[i].width == Screen.currentResolution.width &&
                _resolutions[i].height == Screen.currentResolution.height)
            {
                return i;
            }
        }
        Debug.LogError($"Unable to find CurrentResolutionIndex for resolution, '{Screen.currentResolution}'");
        // -1 means the current size is not in the list; ApplyGraphicsSettings then keeps the current
        // size.
        return -1;
    }

    private Resolution GetCurrentResolution()
    {
        var index = GetCurrentResolutionIndex();

        // Unlike GetCurrentResolutionIndex, this throws when the current size is missing from the
        // list.
        if (index < 0 || index >= _resolutions.Length)
        {
            throw new UnityException($"Current resolution index is out of bounds, index = '{index}'");
        }

        return _resolutions[index];
    }

    private void SetupQualityDropDown()
    {
        QualityDropDown.ClearOptions();

        var qualityOptions = new System.Collections.Generic.List<TMP_Dropdown.OptionData>();
        // Options follow the order of QualitySettings.names, so a dropdown index equals the level
        // passed to SetQualityLevel.
        foreach (var qualityName in QualitySettings.names)
        {
            qualityOptions.Add(new TMP_Dropdown.OptionData(qualityName));
        }
        QualityDropDown.options = qualityOptions;
        QualityDropDown.onValueChanged.AddListener((index) =>
        {
            _selectedQualityIndex = index;
        });
        RefreshQualityDropdown();
    }

    private Resolution[] GetDistinctResolutionsWithoutRefreshRate()
    {
        // Copying only width and height leaves the refresh rate at zero, so Distinct merges
        // 1920x1080 at 60 Hz and at 144 Hz into one entry.
        return Screen.resolutions
         .Select(x => new Resolution { width = x.width, height = x.height })
         .Distinct().ToArray();
    }

    public void Apply()
    {
        ApplyGraphicsSettings();
        ApplyMotionBlurSettings();
        ApplyMouseSensitivity();
        ApplyMasterAudioVolume();

        Debug.Log(String.Format("Appled Settings resolution '{0}', Fullscreen = '{1}', FullscreenMode = '{2}'", Screen.currentResolution, Screen.fullScreen, Screen.fullScreenMode));
    }

    private void ApplyMotionBlurSettings()
    {
        if (GlobalSettings.MotionBlurEnabled != MotionBlurToggle.isOn)
        {
            GlobalSettings.MotionBlurEnabled = MotionBlurToggle.isOn;
        }
    }

    private void ApplyMouseSensitivity()
    {
        GlobalSettings.LookSensitivity = MouseSensitivitySlider.value;
    }

    private void ApplyGraphicsSettings()
    {
        // A pick of -1 keeps the current screen size and changes only the quality and fullscreen
        // mode.
        Resolution newResolution = _selectedResolutionIndex < 0 ? Screen.currentResolution : _resolutions[_selectedResolutionIndex];

        QualitySettings.SetQualityLevel(_selectedQualityIndex, applyExpensiveChanges: true);
        // A ticked toggle gives exclusive fullscreen and an unticked one gives windowed mode.
        Screen.SetResolution(newResolution.width, newResolution.height, _selectedIsFullscreen ? FullScreenMode.ExclusiveFullScreen : FullScreenMode.Windowed);
    }

    private void ApplyMasterAudioVolume()
    {
        GlobalSettings.MasterVolume = MasterVolumeSlider.value;
        SetMasterVolumeOnMixer(MasterVolumeSlider.value);
    }

    private void SetMasterVolumeOnMixer(float volumeAsRawFloat)
    {
        // Converts a linear slider value to decibels: 1 gives 0 dB, 0.5 about -6 dB, 0.1 gives -20
        // dB. A value of 0 is raised to 0.0001, the mixer's floor of -80 dB.
        MasterAudioMixer.SetFloat(_masterVolumeMixerName, Mathf.Log10(Mathf.Max(volumeAsRawFloat, 0.0001f)) * 20);
    }
}
