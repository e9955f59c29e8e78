// Stand-in for the Input System's keyboard and mouse: control values set by the host; mouse delta and scroll last one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputDevices
    {
        // Keyed by control path ("<Keyboard>/e", "<Mouse>/delta", ...), case-insensitive. A float control uses x.
        static readonly Dictionary<string, Vector2> s_Values = new Dictionary<string, Vector2>(StringComparer.OrdinalIgnoreCase);
        static InputDevices() { EngineLoop.EndOfFrame += ResetDeltas; }

        public static void Set(string controlPath, Vector2 value) => s_Values[controlPath] = value;
        public static void Press(string path) => Set(path, new Vector2(1f, 0f));
        public static void Release(string path) => Set(path, Vector2.zero);

        internal static Vector2 Get(string path) =>
            path != null && s_Values.TryGetValue(path, out Vector2 v) ? v : Vector2.zero;

        static void ResetDeltas()
        {
            foreach (string p in new List<string>(s_Values.Keys))
                if (p.StartsWith("<Mouse>/delta", StringComparison.OrdinalIgnoreCase) || p.StartsWith("<Mouse>/scroll", StringComparison.OrdinalIgnoreCase))
                    s_Values[p] = Vector2.zero;
        }
    }
}
