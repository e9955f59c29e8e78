// Stand-in for Unity UI (uGUI package and the engine's Canvas): Image, Canvas, GridLayoutGroup, Slider and Toggle holding their state.
using System;
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public override string Describe() => "sprite=" + (sprite != null ? sprite.name : "none");
    }

    public class GridLayoutGroup : MonoBehaviour { }

    public class Slider : MonoBehaviour
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        /// <summary>
        /// These are plain fields here, so changing them does not re-clamp the current value.
        /// Unity's Slider re-applies the range when minValue or maxValue is set.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value { get => m_Value; set => Set(value, true); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        void Set(float input, bool notify)
        {
            // Unity's Slider also rounds to a whole number when its wholeNumbers flag is set. This
            // stub has no such flag and only clamps.
            var v = Mathf.Clamp(input, minValue, maxValue);
            if (m_Value == v) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }

        public override string Describe() => "value=" + m_Value.ToString("0.0##", CultureInfo.InvariantCulture);
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }

        public override string Describe() => m_IsOn ? "on" : "off";
    }
}
