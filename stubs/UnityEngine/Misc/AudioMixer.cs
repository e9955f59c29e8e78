// Stand-in for Unity's AudioMixer (engine audio): exposed float parameters that SetFloat changes.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : ScriptableObject
    {
        readonly Dictionary<string, float> _exposed = new Dictionary<string, float>();

        // What the mixer asset's "exposed parameters" list holds; the host declares them.
        public void ExposeParameter(string name, float value) => _exposed[name] = value;

        public bool SetFloat(string name, float value)
        {
            if (!_exposed.ContainsKey(name)) return false;
            _exposed[name] = value;
            return true;
        }

        public override string ToString()
            => name + " " + string.Join(" ", _exposed.Select(p => p.Key + "=" + p.Value.ToString("0.0#", CultureInfo.InvariantCulture)));
    }
}
