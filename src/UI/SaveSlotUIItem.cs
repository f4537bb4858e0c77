/*
 * Shows one save slot and lets the player delete it or start from it. The slot number is the
 * item's sibling index, read again each time the object is enabled. Init switches DataSerializer
 * to that profile and fills the card from the saved keys; the presence of "money" marks a slot
 * that holds a save. Every slot's Init leaves the serializer on its own profile, so DeleteSave and
 * StartGame switch back to this slot's profile before acting.
 */
using System;
using TMPro;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class SaveSlotUIItem : MonoBehaviour
    {
        public TextMeshProUGUI companyName;
        public TextMeshProUGUI saveInfo;
        public TextMeshProUGUI slotName;
        public GameObject deleteBtn;
        public Image topBg;
        private Color _bgColor;
        public Sprite[] mapIcons;
        private int _index;

        private void Awake()
        {
            // Keeps the designed color so that a filled slot can restore it after the empty state
            // has set the color to clear.
            _bgColor = topBg.color;
        }

        private void OnEnable()
        {
            Init(transform.GetSiblingIndex());
        }

        public void Init(int saveId)
        {
            _index = saveId;
            // The label is one-based: sibling index 0 shows as slot 1.
            slotName.text = "saveSlot".Loc(saveId + 1);
            DataSerializer.ChangeProfile(saveId);
            if (DataSerializer.HasKey("money"))
            {
                // Saved indices select entries in the menu's continent and perk lists; when a key
                // is absent, the first entry is used.
                var continentName = MenuUI.singleton.continentData.allContinentData[DataSerializer.Load<int>("continentIndex", 0)].continentName.Loc();
                var perkName = MenuUI.singleton.perkData.perks[DataSerializer.Load<int>("perkIndex", 0)].perkName.Loc();
                deleteBtn.SetActive(true);
                companyName.text = DataSerializer.Load<string>("companyName", "");
                // The card shows four lines: save date, money with thousands separators after
                // sprite 0, continent and perk.
                saveInfo.text = DataSerializer.Load<DateTime>("time", DateTime.Now).ToLongDateString() + "\n" + 
                                $"<sprite=0>{DataSerializer.Load<long>("money", 0):n0}\n" + 
                                continentName + "\n" + perkName;
                
                topBg.sprite = mapIcons[DataSerializer.Load<int>("mapIndex", 0)];
                topBg.color = _bgColor;
            }
            else
            {
                deleteBtn.SetActive(false);
                companyName.text = "empty".Loc();
                saveInfo.text = string.Empty;
                topBg.sprite = null;
                topBg.color = Color.clear;
            }
        }

        public void DeleteSave()
        {
            // Deletion happens only in the confirm callback; choosing "nope" leaves the save as it
            // is.
            Dialog.singleton.Show("hint".Loc(), "sureDeleteSave".Loc(), "remove".Loc(), () =>
            {
                DataSerializer.ChangeProfile(_index);
                // DeleteAll clears the whole profile, so HasKey("money") is false afterwards and
                // StartGame leads to continent selection.
                DataSerializer.DeleteAll();
                companyName.text = "empty".Loc();
                saveInfo.text = string.Empty;
                deleteBtn.SetActive(false);
                topBg.sprite = null;
                topBg.color = Color.clear;
            },"nope".Loc());
        }

        public void StartGame()
        {
            DataSerializer.ChangeProfile(_index);
            // A slot with a save resumes through StartGame(false); an empty slot begins a new game
            // by choosing a continent.
            if (DataSerializer.HasKey("money"))
            {
                MenuUI.singleton.StartGame(false);
            }
            else
            {
                MenuUI.singleton.ChooseContinent();
            }
        }
    }
}
