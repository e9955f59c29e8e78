// Prints what is on screen: one line per active GameObject ("Name (x, y, z)" world position, then
// " | Type state" per component, " (disabled)" for a disabled behaviour), then the cursor, input
// context, sounds playing, screen, quality, mixer, settings, analytics, opened URLs, skybox and time.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using DarkTonic.MasterAudio;
using FireworksGame.Input;
using UnityEngine;
using UnityEngine.Analytics;

public static class Show
{
    /// <summary>
    /// Used for all number formatting, so decimals print with a point whatever the machine's
    /// culture.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// The object trees come first, then one line per global state in a fixed order.
    /// </summary>
    public static void All()
    {
        // An inactive root is skipped along with its whole subtree.
        foreach (var root in EngineLoop.RootGameObjects)
            if (root.activeInHierarchy) Tree(root, 0);

        Console.WriteLine($"cursor: locked={Lower(Cursor.lockState == CursorLockMode.Locked)} visible={Lower(Cursor.visible)}");
        // Prints "none" when no InputManager instance exists.
        Console.WriteLine("context: " + (InputManager.Instance != null ? InputManager.Instance.CurrentContext.ToString() : "none"));
        Console.WriteLine("sounds:");
        foreach (var sound in MasterAudio.Playing) Console.WriteLine("  " + sound.Describe());
        var resolution = Screen.currentResolution;
        Console.WriteLine($"screen: {resolution.width}x{resolution.height} fullscreen={Screen.fullScreenMode}");
        // Prints the name of the current quality level, looked up by its index.
        Console.WriteLine("quality: " + QualitySettings.names[QualitySettings.GetQualityLevel()]);
        Console.WriteLine("mixer: " + SceneBuilder.Mixer);
        Console.WriteLine($"settings: look={Value(GlobalSettings.LookSensitivity)} motionBlur={Lower(GlobalSettings.MotionBlurEnabled)} volume={Value(GlobalSettings.MasterVolume)}");
        // Each sent event prints as Name(key=value, ...), with events joined by "; ".
        Console.WriteLine("analytics: " + string.Join("; ", Analytics.Sent.Select(e =>
            e.Name + "(" + string.Join(", ", e.Parameters.Select(p => p.Key + "=" + p.Value)) + ")")));
        Console.WriteLine("urls: " + string.Join(" ", Application.OpenedUrls));
        Console.WriteLine("skybox: " + (RenderSettings.skybox != null ? RenderSettings.skybox.Describe() : "none"));
        Console.WriteLine("time: " + Time.time.ToString("0.00", Inv) + " frame=" + Time.frameCount);
    }

    public static void Subtree(GameObject go)
    {
        // An inactive object prints nothing.
        if (go.activeInHierarchy) Tree(go, 0);
    }

    /// <summary>
    /// Indented two spaces per depth. Transform is skipped. An exception from Describe is caught
    /// and shown as its type name in angle brackets, so one failing component does not end the
    /// dump.
    /// </summary>
    static void Tree(GameObject go, int depth)
    {
        var line = new StringBuilder(new string(' ', depth * 2)).Append(go.name).Append(' ').Append(Position(go.transform.position));
        foreach (var component in go.GetComponents<Component>())
        {
            if (component is Transform) continue;
            line.Append(" | ").Append(component.GetType().Name);
            string state;
            try { state = component.Describe(); }
            catch (Exception e) { state = "<" + e.GetType().Name + ">"; }
            // State text is trimmed, and blank state adds nothing.
            if (!string.IsNullOrWhiteSpace(state)) line.Append(' ').Append(state.Trim());
            if (component is Behaviour behaviour && !behaviour.enabled) line.Append(" (disabled)");
        }
        Console.WriteLine(line);
        foreach (Transform child in go.transform)
            if (child.gameObject.activeSelf) Tree(child.gameObject, depth + 1);
    }

    static string Position(Vector3 p) => $"({F(p.x)}, {F(p.y)}, {F(p.z)})";

    // Two decimals, without a negative zero.
    static string F(float v) => (Math.Abs(v) < 0.005f ? 0f : v).ToString("0.00", Inv);

    static string Lower(bool b) => b ? "true" : "false";

    /// <summary>
    /// A destroyed engine object compares false and prints "null". Floats print up to three
    /// decimals, so 1.5 prints "1.5". Everything else is converted with the invariant culture.
    /// </summary>
    public static string Value(object value) => value switch
    {
        null => "null",
        UnityEngine.Object o when !o => "null",
        Vector3 v => Position(v),
        float f => f.ToString("0.###", Inv),
        bool b => Lower(b),
        _ => Convert.ToString(value, Inv),
    };
}
