using System;

/// <summary>
/// Settings shared by the settings screen and the scripts that use them; they last for the run.
/// </summary>
public static class GlobalSettings
{
    private static float _lookSensitivity = 1f;

    public static event Action<float> OnLookSensitivityChanged;

    /// <summary>
    /// Setting it always raises OnLookSensitivityChanged, also with the same value.
    /// </summary>
    public static float LookSensitivity
    {
        get { return _lookSensitivity; }
        set
        {
            _lookSensitivity = value;
            OnLookSensitivityChanged?.Invoke(value);
        }
    }

    public static bool MotionBlurEnabled { get; set; } = true;

    /// <summary>
    /// Linear, 0 to 1; the settings screen turns it into decibels for the mixer.
    /// </summary>
    public static float MasterVolume { get; set; } = 1f;
}
