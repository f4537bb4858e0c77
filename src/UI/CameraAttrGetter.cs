/*
 * Marked obsolete. On enable it destroys every child of its transform. Its helper instantiates
 * maxCnt dropdown selectors under the transform, giving each the same attribute list and a
 * numbered label starting at 1.
 */
using System.Collections.Generic;
using Beans;
using UnityEngine;

namespace UI
{
    [System.Obsolete]
    public class CameraAttrGetter : MonoBehaviour
    {
        [SerializeField] private ScriptableObjects.CameraAttrs data;

        [SerializeField] private GameObject dropDownPrefab;
        private void OnEnable()
        {
            // Destroy takes effect at the end of the frame, so childCount and the child indexes
            // stay stable while this loop runs.
            for (int i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
        }

        private void FillDropdownAttrItems(List<AttrItem> camAttrs, int maxCnt, int index)
        {
            for (int i = 0; i < maxCnt; i++)
                Instantiate(dropDownPrefab, transform).GetComponent<AttrSelector>().Init(camAttrs, $"debug data{i + 1}");
        }
    }
}
