// Stand-in for TextMesh Pro (UI text package): text labels and the dropdown holding their state.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        /// <summary>
        /// This is a plain field here. In TextMesh Pro, text is a property whose setter also marks
        /// the label for re-layout and redraw.
        /// </summary>
        public string text = "";

        public override string Describe() => "text=\"" + text + "\"";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public int value
        {
            get => m_Value;
            set
            {
                if (value == m_Value || options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; }

        public override string Describe() => "value=" + m_Value + " options=[" + string.Join("|", options.Select(o => o.text)) + "]";
    }
}
