// Stand-in for TextMeshPro's TMPro.TMP_InputField: holds the text, shows it in textComponent (placeholder
// while empty) and raises its events. Typing is the host's part: ActivateInputField, set text (raises
// onValueChanged), DeactivateInputField (raises onEndEdit and onDeselect).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected int m_CharacterLimit;
        [SerializeField] protected ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        /// <summary>
        /// Nothing in this stub raises onSubmit; TextMeshPro raises it when the player submits the
        /// field, for example with Enter.
        /// </summary>
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [NonSerialized] private bool _focused;

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
        public SubmitEvent onSubmit { get => m_OnSubmit; set => m_OnSubmit = value; }

        /// <summary>Setting a different text raises onValueChanged.</summary>
        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        private void SetText(string value, bool notify)
        {
            value ??= string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            bool changed = value != m_Text;
            m_Text = value;
            Show();
            if (changed && notify) m_OnValueChanged.Invoke(m_Text);
        }

        private void Show()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin
                    ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
        }

        public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        /// <summary>Gives the field the focus (raises onSelect).</summary>
        public void ActivateInputField()
        {
            if (_focused || !IsInteractable()) return;
            _focused = true;
            // onSelect is raised here on each activation, including when code calls
            // ActivateInputField directly; TextMeshPro raises it from OnSelect and starts editing
            // on a later frame.
            m_OnSelect.Invoke(m_Text);
        }

        /// <summary>Ends the edit of a focused field: raises onEndEdit, then onDeselect.</summary>
        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!_focused) return;
            _focused = false;
            m_OnEndEdit.Invoke(m_Text);
            // onDeselect is raised here by any deactivation; TextMeshPro raises it from
            // OnDeselect.
            m_OnDeselect.Invoke(m_Text);
        }
    }
}
