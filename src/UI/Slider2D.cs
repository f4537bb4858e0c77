/*
 * Two-axis picker that maps a pointer's pixel position inside a container to a value pair in
 * xRange and yRange. Dragging, or SetX and SetY, sets targetPos. Update eases currentPos towards
 * targetPos until the two are roughly equal. Each Refresh moves the pointer, computes
 * currentValue, raises OnValueChanged and copies the normalized position back onto the two
 * sliders. width and height are read from the container in Start and OnValidate; while either is
 * zero, Refresh does nothing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    public class Slider2D : MonoBehaviour
    {
        public float lerpSpeed = 1f;
        public Slider horizontalSlider;
        public Slider verticalSlider;
        public Action<Vector2> OnValueChanged;
        public Vector2 xRange;
        public Vector2 yRange;
        public float maxMultiValue;
        public RectTransform pointer;
        public RectTransform container;
        [HideInInspector] public Vector2 currentValue;
        [Range(0, 1)] public float xValue;
        [Range(0, 1)] public float yValue;

        private float width;
        private float height;

        public Vector2 targetPos;
        private Vector2 currentPos;

        /// <summary>
        /// Reads the container size first, then waits one frame before the first Refresh.
        /// </summary>
        private IEnumerator Start()
        {
            width = container.rect.width;
            height = container.rect.height;
            yield return null;
            Refresh();
        }
        

        public void SetX(float x)
        {
            // Sets the current position as well as the target, so the pointer jumps instead of
            // easing; this one-argument form leaves the sliders untouched.
            targetPos.x = currentPos.x = Mathf.Lerp(0, width, x);
            Refresh(false);
        }

        public void SetY(float y)
        {
            targetPos.y = currentPos.y = Mathf.Lerp(0, height, y);
            Refresh(false);
        }
        
        public void SetX(float x, bool setSlider)
        {
            targetPos.x = currentPos.x = Mathf.Lerp(0, width, x);
            Refresh(setSlider);
        }

        public void SetY(float y, bool setSlider)
        {
            targetPos.y = currentPos.y = Mathf.Lerp(0, height, y);
            Refresh(setSlider);
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh(bool setSlider = true)
        {
            if (width == 0 || height == 0) return;
            // Eases by lerpSpeed * deltaTime per call; with lerpSpeed 1 at 60 fps, each Refresh
            // covers about 1/60 of the remaining gap.
            currentPos = Vector2.Lerp(currentPos, targetPos, lerpSpeed * Time.deltaTime);
            SetDotPos();
            // For example, a pointer halfway across with xRange (2, 10) gives x = 6.
            var x = (currentPos.x / width) * (xRange.y - xRange.x) + xRange.x;
            var y = (currentPos.y / height) * (yRange.y - yRange.x) + yRange.x;
            // Caps the effect of large x: with maxMultiValue 4, x = 8 gives a factor of 0.5, and
            // any x up to 4 gives 1.
            float multiRatio = Mathf.Min(1, maxMultiValue / x);
            // The divisor reduces to yRange.y. With yRange (0, 10), y = 5 and a factor of 0.5, the
            // result is 0.25.
            y *= multiRatio / ((yRange.y - yRange.x) + yRange.x);
            xValue = currentPos.x / width;
            yValue = currentPos.y / height;
            currentValue = new Vector2(x, y);
            // Raised on every Refresh, whether or not the value changed.
            OnValueChanged?.Invoke(currentValue);
            if (setSlider)
            {
                // Sets the sliders without notifying, so their own listeners are not invoked from
                // here.
                horizontalSlider.SetValueWithoutNotify(xValue);
                verticalSlider.SetValueWithoutNotify(yValue);
            }
        }
        
        /// <summary>
        /// Editor hook: clamps the inspector values and snaps the pointer to them, with no easing
        /// and no event.
        /// </summary>
        private void OnValidate()
        {
            xValue = Mathf.Clamp01(xValue);
            yValue = Mathf.Clamp01(yValue);
            width = container.rect.width;
            height = container.rect.height;
            targetPos.x = Mathf.Lerp(0, width, xValue);
            targetPos.y = Mathf.Lerp(0, height, yValue);
            currentPos = targetPos;
            SetDotPos();
        }

        private void SetDotPos()
        {
            pointer.anchoredPosition = new Vector2(currentPos.x, currentPos.y);
        }

        private void Update()
        {
            // Refresh keeps running only while the pointer is still moving towards its target.
            if (Util.RoughEquals(currentPos, targetPos, 0.1f)) return;
            Refresh();
        }

        public void OnDrag(BaseEventData eventData)
        {
            // Converts the screen point into the container's local space through the canvas camera
            // and clamps it to the container size. Only the target changes; Update eases the
            // pointer towards it.
            targetPos = ((PointerEventData) eventData).position;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(container, targetPos, CameraManager.singleton.canvasCamera, out targetPos);
            targetPos.x = Mathf.Clamp(targetPos.x, 0, width);
            targetPos.y = Mathf.Clamp(targetPos.y, 0, height);
        }
    }
}
