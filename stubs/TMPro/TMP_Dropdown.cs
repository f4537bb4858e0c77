// Stand-in for TextMeshPro's TMPro.TMP_Dropdown: a list of options and the chosen index. Setting value
// clamps it to the options, shows the option's text in captionText and raises onValueChanged when it
// changes. Show copies the template as a child "Dropdown List" with one copy of its Toggle item per option
// (choosing one sets value and hides the list); Hide destroys that list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }

            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }

        [Serializable]
        public class OptionDataList
        {
            [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
            public List<OptionData> options { get => m_Options; set => m_Options = value ?? new List<OptionData>(); }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private RectTransform m_Template;
        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private OptionDataList m_Options = new OptionDataList();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();
        [NonSerialized] private bool _expanded;

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public List<OptionData> options
        {
            get => m_Options.options;
            set { m_Options.options = value; RefreshShownValue(); }
        }

        /// <summary>Clamped to the options; a change shows the option and raises onValueChanged.</summary>
        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        private void Set(int input, bool notify)
        {
            input = Math.Max(0, Math.Min(input, options.Count - 1));
            if (input == m_Value) return;
            m_Value = input;
            RefreshShownValue();
            if (notify) m_OnValueChanged.Invoke(m_Value);
        }

        /// <summary>Puts the chosen option's text and image into captionText and captionImage.</summary>
        public void RefreshShownValue()
        {
            OptionData shown = options.Count > 0 ? options[Math.Max(0, Math.Min(m_Value, options.Count - 1))] : null;
            if (m_CaptionText != null) m_CaptionText.text = shown?.text ?? string.Empty;
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = shown?.image;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<string> options)
        {
            foreach (var s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        [NonSerialized] private GameObject _list;

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || _expanded) return;
            _expanded = true;
            if (m_Template == null) return;
            // No blocker is put behind the list, so a click outside it does not close it as it
            // does in TextMeshPro; only choosing an item or calling Hide removes it.
            _list = Instantiate(m_Template.gameObject, transform);
            _list.name = "Dropdown List";
            _list.SetActive(true);
            var item = _list.GetComponentInChildren<Toggle>(true);
            if (item == null) return;
            for (int i = 0; i < options.Count; i++)
            {
                int index = i;
                var copy = Instantiate(item.gameObject, item.transform.parent);
                copy.name = "Item " + i + ": " + options[i].text;
                copy.SetActive(true);
                var label = copy.GetComponentInChildren<TMP_Text>(true);
                if (label != null) label.text = options[i].text;
                var toggle = copy.GetComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                toggle.onValueChanged.AddListener(on => { value = index; Hide(); });
            }
            item.gameObject.SetActive(false);
        }

        public void Hide()
        {
            _expanded = false;
            // The list is destroyed at once; TextMeshPro fades it out and destroys it after a
            // short delay.
            if (_list != null) DestroyImmediate(_list);
            _list = null;
        }
    }
}
