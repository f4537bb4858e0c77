/*
 * Drives the new-company setup screen: it loads the saved logo and follows later logo changes,
 * prefills the company name, tutorial switch and default perk, and lets the player swap perks
 * through a pop-up list. Hovering a perk row previews it, and ChoosePerk commits the last hovered
 * one, so a hover must come before a choice. StartGame writes the chosen settings to storage and
 * hands control to the menu's game start.
 */
using System;
using Beans;
using Cinemachine;
using DG.Tweening;
using ScriptableObjects;
using Steamworks;
using TMPro;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Random = UnityEngine.Random;

namespace UI
{
    public class CompanyInfoUI : SingletonBehaviour<CompanyInfoUI>
    {
        public PerkData perkData;
        [HideInInspector] private Texture _chosenLogo;
        public TMP_InputField inputField;
        public RawImage icon;

        public UISwitcher.UISwitcher tutorialToggle;
        public UISwitcher.UISwitcher sandboxToggle;

        public Transform perkSelection;
        public TextMeshProUGUI perkItemDesc;
        public TextMeshProUGUI chosenPerkDesc;
        public TextMeshProUGUI chosenPerkName;
        public Transform perkItemsContainer;

        private PerkData.PerkItem _chosenPerk;
        private PerkData.PerkItem _hoveringPerk;

        private void Start()
        {
            // The saved logo index, 0 when nothing was stored, picks a texture from the shared
            // logo array.
            _chosenLogo = GameTextureManager.singleton.logos[DataSerializer.Load("ChosenLogoIndex", 0)];
            icon.texture = _chosenLogo;
            // Subscribed here and removed in OnDestroy so the static event does not keep calling a
            // destroyed screen.
            LogoManager.onLogoChanged += OnLogoChanged;
            // The tutorial switch starts on only for a player who has never started a game, since
            // StartGame sets this key.
            tutorialToggle.isOn = !Util.HasKey("tutorialShown");
            _chosenPerk = perkData.perks[0];
            chosenPerkName.text = Util.Loc(_chosenPerk.perkName);
            chosenPerkDesc.text = Util.Loc(_chosenPerk.perkName + "Desc", _chosenPerk.perkValue);
            inputField.text = SteamClient.Name;
        }

        private void OnDestroy()
        {
            LogoManager.onLogoChanged -= OnLogoChanged;
        }

        private void OnLogoChanged(Texture tex)
        {
            _chosenLogo = tex;
            icon.texture = _chosenLogo;
        }

        public void StartGame()
        {
            // An empty name is replaced with a localized default and the start is cancelled, so a
            // second press starts with that text as the company name.
            if (string.IsNullOrEmpty(inputField.text))
            {
                inputField.text = Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("lazyToName");
                return;
            }

            TutorialManager.enable = tutorialToggle.isOn;
            Util.SetInt("tutorialShown", 1);
            DataSerializer.Save("sandboxMode", sandboxToggle.isOn);
            DataSerializer.Save("companyName", inputField.text);
            // The perk is stored by its position in perkData.perks, the same order that ChangePerk
            // and the hover handler use.
            DataSerializer.Save("perkIndex", Array.IndexOf(perkData.perks, _chosenPerk));
            MenuUI.singleton.StartGame(true);
        }

        public void ChangePerk()
        {
            Util.ShowBounced(perkSelection);
            // Each child row of the container is labelled with the perk at the same index.
            for (int i = 0; i < perkItemsContainer.childCount; i++)
            {
                perkItemsContainer.GetChild(i).GetComponentInChildren<TextMeshProUGUI>().text = Util.Loc(perkData.perks[i].perkName);
            }
        }

        public void OnPerkItemHover(BaseEventData baseEventData)
        {
            if (baseEventData is not PointerEventData ped)
                return;
            if (ped.pointerCurrentRaycast.gameObject == null)
                return;
            // The hit object's sibling index is taken as the perk index, so the rows must be
            // direct children ordered like perkData.perks.
            var hovering = ped.pointerCurrentRaycast.gameObject.transform.GetSiblingIndex();
            _hoveringPerk = perkData.perks[hovering];
            perkItemDesc.text = Util.Loc(_hoveringPerk.perkName + "Desc", _hoveringPerk.perkValue);
        }

        public void ChoosePerk()
        {
            // Nothing is hovered until the pointer has passed over a row, so a choice before that
            // leaves the current perk in place.
            if (_hoveringPerk == null)
                return;
            _chosenPerk = _hoveringPerk;
            chosenPerkName.text = Util.Loc(_chosenPerk.perkName);
            chosenPerkDesc.text = Util.Loc(_chosenPerk.perkName + "Desc", _chosenPerk.perkValue);

            Util.HideTween(perkSelection, null);
        }
    }
}
