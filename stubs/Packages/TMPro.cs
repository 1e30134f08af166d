// Stand-in for TextMesh Pro (TMPro): text components that keep their text and colour,
// and the dropdown that keeps its options and fires onValueChanged only on a change.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        string t = "";
        public string text { get => t; set => t = value ?? ""; }
    }
    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int v;
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public TMP_Text captionText { get; set; }
        public int value
        {
            get => v;
            set
            {
                int c = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
                if (c == v) return;
                v = c; RefreshShownValue(); onValueChanged.Invoke(c);
            }
        }
        public void ClearOptions() { options.Clear(); v = 0; }
        public void AddOptions(List<string> list) { foreach (var s in list) options.Add(new OptionData(s)); }
        /// <summary>
        /// With no options, the caption keeps its old text here, whereas TextMesh Pro's dropdown
        /// sets the caption to an empty string.
        /// </summary>
        public void RefreshShownValue() { if (captionText != null && v < options.Count) captionText.text = options[v].text; }
    }
}
