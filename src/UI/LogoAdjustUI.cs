/*
 * Edits the phone logo's size and position from two sliders and writes both values into the phone
 * parameters. The size slider rescales the logo and resizes the drag area. The position slider's
 * value is applied on every physics step and limited between the phone's corner markers. Listeners
 * are added in Start and removed in OnDestroy.
 */
using UnityEngine;

namespace UI
{
    public class LogoAdjustUI : MonoBehaviour
    {
        public Transform logo;
        public AttrSlider sizeSlider;
        public Slider2D posSlider;
        public PhoneCornerLocator phoneCornerLocator;
        public DragMover dragMover;
        private float _size;

        private void Start()
        {
            _size = sizeSlider.slider.value;
            // The horizontal extent grows by the front's horizontalRoundnessBack divided by 1.5;
            // with size 1 and roundness 0.3 the drag size is (0.7, 0.5).
            var extra = PhoneParamController.singleton.front.horizontalRoundnessBack / 1.5f;
            dragMover.size = new Vector2(_size / 2f + extra, _size / 2f);
            sizeSlider.onSlided += OnSizeSlided;
            posSlider.OnValueChanged += OnPosChanged;
        }

        private void OnDestroy()
        {
            sizeSlider.onSlided -= OnSizeSlided;
            posSlider.OnValueChanged -= OnPosChanged;
        }

        private void OnPosChanged(Vector2 pos)
        {
            var extra = PhoneParamController.singleton.front.horizontalRoundnessBack / 1.5f;
            // Passes half the size plus the roundness extra horizontally, half the size
            // vertically, and a quarter of the size as the last limit.
            Util.SetPosLimited(pos, logo, phoneCornerLocator.bottomRight, phoneCornerLocator.topLeft,
                _size / 2f + extra, _size / 2f, _size / 4f);
            PhoneParamController.singleton.phoneParam.logoPos = logo.localPosition;
        }

        private void OnSizeSlided(float size)
        {
            logo.localScale = Vector3.one * size;
            _size = size;
            var extra = PhoneParamController.singleton.front.horizontalRoundnessBack / 1.5f;
            dragMover.size = new Vector2(_size / 2f + extra, _size / 2f);
            PhoneParamController.singleton.phoneParam.logoSize = size;
        }

        /// <summary>
        /// The slider position is applied again on every step, so the limits follow a new logo size
        /// even when the position slider has not moved.
        /// </summary>
        private void FixedUpdate()
        {
            OnPosChanged(posSlider.currentValue);
        }
    }
}
