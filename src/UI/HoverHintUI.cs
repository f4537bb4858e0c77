/*
 * When the pointer enters, shows the shared button hint with this element's text at an offset from
 * it. Hides the hint when the pointer leaves, or when the element is disabled during a hover.
 */
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI
{
    public class HoverHintUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public float rightAmount;
        public float verticalOffset = 0.3f;
        public string hintKey;
        public string hint;
        public bool isWorldSpace;

        private string _hintTxt;
        private bool _isShowing;


        private void Awake()
        {
            // A non-empty hintKey replaces the hint field with its localized text; an empty key
            // keeps the hint set in the inspector.
            if (hintKey.Length > 0)
            {
                hint = LocalizationManager.Localize(hintKey);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Elements without hint text show nothing.
            if (string.IsNullOrEmpty(hint))
            {
                return;
            }

            var pos = transform.position + Vector3.up * verticalOffset + Vector3.right * rightAmount;
            // For world-space elements the offset is in world units and is then mapped to canvas
            // coordinates; screen-space elements use the offset position directly.
            var hintPos = isWorldSpace ? CanvasManager.singleton.WorldPosToCanvasPos(pos) : pos;

            ButtonHint.singleton.Show(hintPos, hint, isWorldSpace);
            _isShowing = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            ButtonHint.singleton.Hide();
            _isShowing = false;
        }

        /// <summary>
        /// A disabled element gets no exit event, so the hint would stay up without this.
        /// </summary>
        private void OnDisable()
        {
            if (_isShowing)
            {
                ButtonHint.singleton.Hide();
            }
        }
    }
}
