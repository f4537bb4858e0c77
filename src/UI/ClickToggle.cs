/*
 * An expand/collapse toggle that shows or hides a set of objects and swaps the arrow glyph in its
 * label between right-pointing and down-pointing. Start waits one frame before applying the
 * initial isExpanded state. Toggle also copies the new state into the matching attachment's
 * isActive flag on PhoneParamController when that controller exists.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace UI
{
    public class ClickToggle : MonoBehaviour
    {
        public bool isExpanded;
        public TextMeshProUGUI text;
        public GameObject[] expandItems;
        public int attachmentIndex;

        private IEnumerator Start()
        {
            // Deferring one frame lets Start methods run on other components before the items are
            // shown or hidden.
            yield return null;
            Init();
        }

        private void Init()
        {
            if (isExpanded) Expand();
            else Collapse();
        }

        public void Toggle()
        {
            if (isExpanded) Collapse();
            else Expand();

            // Unity's bool check skips this when the controller is missing or destroyed.
            // attachmentIndex must be a valid index into phoneAttachmentParams.
            if (PhoneParamController.singleton)
                PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex]
                    .isActive = isExpanded;
        }

        public void Expand()
        {
            foreach (var item in expandItems) item.SetActive(true);
            if (text) text.text = text.text.Replace("►", "▼");
            isExpanded = true;
        }

        public void Collapse()
        {
            foreach (var item in expandItems) item.SetActive(false);
            if (text) text.text = text.text.Replace("▼", "►");
            isExpanded = false;
        }
    }
}
