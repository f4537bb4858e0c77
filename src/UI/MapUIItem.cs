/*
 * One entry in the map list. Shows the title, the preview and a lock, and a button that buys the
 * map with research points or selects it once it is bought. Buying subtracts the price through
 * Util.SetResearch, stores a bought flag, and triggers the UNLOCK_CITY Steam achievement for map
 * id 1 if it is not already unlocked. Selecting saves the map's index in the list as "mapIndex", closes the list
 * and opens company info editing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MapUIItem : MonoBehaviour
    {
        public GameObject locked;
        public ChooseMapMenu.MapItem mapItem;
        public Button buyOrSelectButton;
        public TMPro.TextMeshProUGUI buttonText;
        public TMPro.TextMeshProUGUI titleText;
        public Image preview;

        public void Init(ChooseMapMenu.MapItem kMapItem)
        {
            mapItem = kMapItem;
            titleText.text = Util.Loc(mapItem.title);
            // A map with a price of zero or less counts as bought without any stored flag.
            var bought = (mapItem.researchPrice <= 0 ||
                         Util.GetInt(string.Format("isMapBought{0}", mapItem.id), 0) == 1);

            buttonText.text = bought ? Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("select") :
                string.Format("<sprite=8 tint> {0}", mapItem.researchPrice);
            // An unbought map's button can be clicked only when the research points cover its
            // price, read at the time Init runs.
            buyOrSelectButton.interactable = bought || Util.GetInt("researchPoint", 0) >= mapItem.researchPrice;
            locked.SetActive(!bought);
            preview.sprite = kMapItem.icon;
        }

        public void OnButtonClicked()
        {
            //select
            if (Util.GetInt(string.Format("isMapBought{0}", mapItem.id), 0) == 1)
            {
                // Hides the panel two levels up before saving the choice.
                transform.parent.parent.gameObject.SetActive(false);
                ToolBox.Serialization.DataSerializer.Save("mapIndex", transform.GetSiblingIndex());
                MenuUI.singleton.EditCompanyInfo();
            }
            else //buy
            {
                var research = Util.GetInt("researchPoint", 0);
                // Checked again because the points may have changed since Init; with too few
                // points the click does nothing.
                if (research >= mapItem.researchPrice)
                {
                    research -= mapItem.researchPrice;
                    Util.SetResearch(research);

                    //buy
                    Util.SetInt(string.Format("isMapBought{0}", mapItem.id), 1);
                    // The button switches to the select label in place without running Init again.
                    buttonText.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("select");
                    locked.SetActive(false);
                    //unlock achievement on buying city
                    if (mapItem.id == 1)
                    {
                        var achievement = new Steamworks.Data.Achievement("UNLOCK_CITY");
                        if (!Util.IsUnlocked(achievement))
                        {
                            achievement.Trigger();
                        }
                    }
                }
            }
        }
    }
}
