// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup: isOn fires onValueChanged when it changes;
// in a group, turning one toggle on turns the others off, and unless allowSwitchOff the last one on stays on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public Graphic graphic;

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        [NonSerialized] private ToggleGroup m_RegisteredGroup;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                SyncGroup();
                if (m_IsOn && m_Group != null && m_Group.isActiveAndEnabled && IsActive()) m_Group.NotifyToggleOn(this);
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void SyncGroup()
        {
            // Registered with the group while this toggle is enabled (as the field may be set without the property).
            var want = IsActive() ? m_Group : null;
            if (m_RegisteredGroup == want) return;
            if (m_RegisteredGroup != null) m_RegisteredGroup.UnregisterToggle(this);
            m_RegisteredGroup = want;
            if (want != null) want.RegisterToggle(this);
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            var before = m_IsOn;
            m_IsOn = value;
            SyncGroup();
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            PlayEffect();
            // This fires only when isOn really changed, so turning off the last toggle of a group
            // that disallows switching off stays silent here, while Unity invokes
            // onValueChanged(true) in that case.
            if (sendCallback && m_IsOn != before) onValueChanged?.Invoke(m_IsOn);
        }

        private void PlayEffect()
        {
            // The change is always instant (duration 0); Unity fades over 0.1 s unless
            // toggleTransition is None.
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();

        protected override void OnEnable()
        {
            base.OnEnable();
            SyncGroup();
            if (m_IsOn && m_Group != null && m_Group.isActiveAndEnabled) m_Group.NotifyToggleOn(this);
            PlayEffect();
        }

        protected override void OnDisable()
        {
            if (m_RegisteredGroup != null) m_RegisteredGroup.UnregisterToggle(this);
            m_RegisteredGroup = null;
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        [NonSerialized] private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get => m_AllowSwitchOff; set => m_AllowSwitchOff = value; }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        /// <summary>Turns every other toggle of the group off (with their onValueChanged unless told not to).</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            // Unity throws an ArgumentException when the toggle is not in the group; this stub
            // skips that check and still turns the others off.
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Any(t => t != null && t.isOn);

        /// <summary>Unless switching off is allowed, makes sure one toggle is on.</summary>
        public void EnsureValidState()
        {
            if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
                m_Toggles[0].isOn = true;
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }
    }
}
