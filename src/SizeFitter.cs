/*
 * Resizes its RectTransform every frame to the text's preferred size; Reset fills both references
 * from this object and its children when the component is added or reset in the editor.
 */
using UnityEngine;

public class SizeFitter : MonoBehaviour {
    public TMPro.TextMeshProUGUI text;
    public RectTransform rectTransform;

    private void Reset() {
        rectTransform = GetComponent<RectTransform>();
        text = GetComponentInChildren<TMPro.TextMeshProUGUI>();
    }

    private void Update() {
        rectTransform.sizeDelta = text.GetPreferredValues();
    }
}
