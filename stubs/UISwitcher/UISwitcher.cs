// Stand-in for the UISwitcher package's switch component (an on/off toggle): isOn, raising onValueChanged
// when the value changes.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UISwitcher
{
    public class UISwitcher : MonoBehaviour
    {
        [SerializeField] private bool _isOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn == value) return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
