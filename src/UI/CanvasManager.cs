/*
 * A shared helper for one canvas that converts positions between world, screen and canvas space
 * and fades a full-screen black mask. Awake caches the Canvas component and Camera.main, so later
 * conversions use whichever camera was main at that moment.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CanvasManager : SingletonBehaviour<CanvasManager>
    {
        private Camera _cam;

        private Canvas _self;
        public Image blackMask;
        public Vector2 size => (transform as RectTransform)!.sizeDelta;

        protected override void Awake()
        {
            base.Awake();
            _self = GetComponent<Canvas>();
            _cam = Camera.main;
        }

        public Vector3 GetUIScreenPos(RectTransform ui)
        {
            // Returns the center of the pixel-snapped rect as computed for this canvas.
            return RectTransformUtility.PixelAdjustRect(ui, _self).center;
        }

        public Vector3 ScreenPosToCanvasPos(Vector2 screenPos)
        {
            // The screen point is mapped into the canvas rect's local space using the canvas's
            // world camera, then transformed back to world space so it can be assigned to a UI
            // transform's position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, screenPos,
                _self.worldCamera, out var localPoint);
            return transform.TransformPoint(localPoint);
        }

        public Vector3 WorldToScreenPos(Vector3 pos)
        {
            return _cam.WorldToScreenPoint(pos);
        }

        public Vector3 WorldPosToCanvasPos(Vector3 worldPos)
        {
            // World points go to screen space through the cached camera first, then are mapped
            // onto the canvas.
            return ScreenPosToCanvasPos(_cam.WorldToScreenPoint(worldPos));
        }

        public Vector3 ScreenPosToWorldPos(Vector3 screenPos)
        {
            return _cam.ScreenToWorldPoint(screenPos);
        }

        public void FadeMask(float alpha, TweenCallback onComplete, float duration = 1f)
        {
            // The mask starts blocking clicks as soon as the fade begins if the target alpha is
            // above zero, not when the fade ends.
            blackMask.raycastTarget = alpha > 0;
            blackMask.DOFade(alpha, duration).OnComplete(onComplete);
        }

        public void Show()
        {
            gameObject.SetActive(true);
            // Resets the mask to transparent and lets clicks pass through.
            blackMask.color = Color.clear;
            blackMask.raycastTarget = false;
        }
    }
}
