/*
 * One row of the stored-furniture list. Init fills the icon, rarity background, title and
 * description from a GridItem, and the row's actions place or delete that furniture by its id.
 */
using Beans;
using Office;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class WarehouseItemUI : MonoBehaviour
    {
        public RawImage icon;
        public Image bg;
        public TextMeshProUGUI description;
        public TextMeshProUGUI title;
        public bool isSandboxItem;
        private GridItem _gridItem;

        public void Init(GridItem gridItem)
        {
            _gridItem = gridItem;
            icon.texture = OfficeFurnitureManager.singleton.previewImages[gridItem.furnitureId];
            bg.color = ColorPalette.singleton.bgColorByRarity[(int)gridItem.rarity];
            title.text = Util.Loc(gridItem.furName);
            description.text = gridItem.description;
        }
        
        public void Place()
        {
            // Sandbox rows close all panels and start placing the prefab for this id; other rows
            // take the item out of the warehouse.
            if (isSandboxItem)
            {
                UIManager.singleton.ClearShowing();
                ItemPlaceManager.singleton.StartPlacing(OfficeFurnitureManager.singleton.allFurniturePrefabs[_gridItem.furnitureId], null);
            }
            else
            {
                WarehouseManager.singleton.ExtractFromWarehouse(_gridItem.furnitureId);
            }
        }

        public void Delete()
        {
            // Removal happens only in the confirm callback, followed by WarehouseUI.Refresh;
            // cancelling leaves the warehouse untouched.
            Dialog.singleton.Show(Util.Loc("sureToRemoveTitle"), Util.Loc("sureToRemove", Util.Loc(_gridItem.furName)), Util.Loc("confirmDelete"), () =>
            {
              WarehouseManager.singleton.RemoveFromWarehouse(_gridItem.furnitureId);
              WarehouseUI.singleton.Refresh();
            }, Util.Loc("cancel"));
        }
    }
}
