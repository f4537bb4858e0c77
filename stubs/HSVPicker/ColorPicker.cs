// Stand-in for the HSVPicker package's ColorPicker component: holds the current colour; assigning one
// raises onValueChanged as a pick in the picker does.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HSVPicker
{
    [Serializable]
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPicker : MonoBehaviour
    {
        [SerializeField] private Color _color = Color.red;
        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        public Color CurrentColor
        {
            get => _color;
            set
            {
                if (_color == value) return;
                _color = value;
                onValueChanged.Invoke(_color);
            }
        }

        public void AssignColor(Color color) => CurrentColor = color;
    }
}
