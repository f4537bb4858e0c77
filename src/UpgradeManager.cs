/*
 * Creates one UI item per configured upgrade under the container in Awake. Every time the object
 * is enabled, each item is re-initialised from its upgrade so the display is up to date.
 */
using UI;
using UnityEngine;

public class UpgradeManager : MonoBehaviour {
    public Transform container;
    public UpgradeUIItem itemPrefab;
    public UpgradeItem[] upgradeItems;

    private UpgradeUIItem[] _uiItems;

    private void Awake() {
        _uiItems = new UpgradeUIItem[upgradeItems.Length];
        for (var i = 0; i < upgradeItems.Length; i++) {
            _uiItems[i] = Instantiate(itemPrefab, container);
            _uiItems[i].Init(upgradeItems[i]);
        }
    }

    /// <summary>
    /// Relies on Awake having filled _uiItems, so upgradeItems must keep the same length
    /// afterwards.
    /// </summary>
    private void OnEnable() {
        for (var i = 0; i < upgradeItems.Length; i++) {
            _uiItems[i].Init(upgradeItems[i]);
        }
    }
}
