// Stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey (engine math): keyed colour ramp, linear blend.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        [SerializeField] GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            _colorKeys = (GradientColorKey[])colorKeys.Clone();
            Array.Sort(_colorKeys, (p, q) => p.time.CompareTo(q.time));
            _alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
            Array.Sort(_alphaKeys, (p, q) => p.time.CompareTo(q.time));
        }

        /// <summary>
        /// Evaluate always blends linearly between neighbouring keys. Unity's Gradient also has a
        /// mode property, with a Fixed mode that returns the key colour without blending; this stub
        /// has no mode at all.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            var ck = _colorKeys;
            if (ck.Length > 0)
            {
                int i = 0;
                while (i < ck.Length && ck[i].time < time) i++;
                if (i == 0) c = ck[0].color;
                else if (i == ck.Length) c = ck[i - 1].color;
                else c = Color.Lerp(ck[i - 1].color, ck[i].color, Mathf.InverseLerp(ck[i - 1].time, ck[i].time, time));
            }
            var ak = _alphaKeys;
            float a = 1f;
            if (ak.Length > 0)
            {
                int i = 0;
                while (i < ak.Length && ak[i].time < time) i++;
                if (i == 0) a = ak[0].alpha;
                else if (i == ak.Length) a = ak[i - 1].alpha;
                else a = Mathf.Lerp(ak[i - 1].alpha, ak[i].alpha, Mathf.InverseLerp(ak[i - 1].time, ak[i].time, time));
            }
            c.a = a;
            return c;
        }
    }
}
