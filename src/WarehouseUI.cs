/*
 * A paged grid of furniture showing either every furniture id or only the warehouse contents.
 * Refresh counts the pages, clamps the current page and fills each slot with the prefab for its
 * id, hiding any unused slots. AddPage shifts the page by a delta and redraws.
 */
using Office;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class WarehouseUI : SingletonBehaviour<WarehouseUI> {
    public bool isAllItems;
    public Transform container;
    public WarehouseItemUI[] itemUis;
    public Button pageLeft;
    public Button pageRight;

    private int _page;

    private void OnEnable() {
        Refresh();
    }

    private void Reset() {
        // Assumes the second child holds the item slots.
        container = transform.GetChild(1);
        itemUis = container.GetComponentsInChildren<WarehouseItemUI>();
    }

    public void Refresh() {
        var ids = isAllItems
            ? OfficeFurnitureManager.singleton.allFurnitureIds
            : WarehouseManager.singleton.warehouseItems;
        // Ceiling division: 25 ids with 12 slots gives 2 full pages plus 1.
        var totalPage = ids.Count / itemUis.Length;
        if (ids.Count % itemUis.Length > 0) totalPage++;
        // With no ids totalPage is 0, so the clamp yields -1; the _page >= 0 check below then
        // hides every slot.
        _page = Mathf.Clamp(_page, 0, totalPage - 1);
        pageLeft.interactable = _page > 0;
        pageRight.interactable = _page < totalPage - 1;
        for (var i = 0; i < itemUis.Length; i++) {
            // The page offset counts the container's children, so each child is treated as one
            // slot.
            var n = _page * container.childCount + i;

            if (_page >= 0 && n < ids.Count) {
                itemUis[i].gameObject.SetActive(true);
                itemUis[i].Init(OfficeFurnitureManager.singleton.allFurniturePrefabs[ids[n]]);
            }
            else {
                itemUis[i].gameObject.SetActive(false);
            }
        }
    }

    public void AddPage(int delta) {
        _page += delta;
        Refresh();
    }
}
