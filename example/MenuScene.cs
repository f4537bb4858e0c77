// Scene 0, the main menu: its objects and the wiring the types can't tell; SceneBuilder fills the rest
// (editor values from Assets/Data/<Type>.json).
using System;
using Beans;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Example.SceneBuilder;

namespace Example
{
    public static class MenuScene
    {
        public static void Build()
        {
            Add<Camera>("Main Camera").tag = "MainCamera";
            Add<EventSystem>();
            Add<TranslationManager>();
            // Kept across the scene load with SteamManager (DontDestroyOnLoad): the game scene's
            // GameStarter.backup only stands in when no GameTextureManager came along.
            var steam = Add<SteamManager>();
            Add<GameTextureManager>(null, steam.transform);
            Add<SoundEffectsManager>();
            Add<MenuBGM>();
            var canvas = Obj("Canvas", null, typeof(RectTransform), typeof(Canvas)).transform;

            var menu = Add<MenuUI>(null, canvas);                       // first: the save slots read it on enable
            Add<VersionUI>(null, canvas);
            var slots = Obj("SaveSlots", canvas).transform;              // Init(sibling index) = profile
            Many<SaveSlotUIItem>(slots, 3);

            var continents = Add<ContinentSelectionUI>("ContinentUI", canvas, false);
            var buttons = Obj("Buttons", continents.transform).transform;
            continents.buttons = Many<Button>(buttons, Asset<ContinentData>().allContinentData.Length, typeof(EventTrigger));
            menu.continentUI = continents.gameObject;
            menu.mapUI = Add<ChooseMapMenu>("MapUI", canvas, false).gameObject; // items: MapUI/container/item

            var info = Add<CompanyInfoUI>(null, canvas, false);
            info.perkItemsContainer = Obj("Perks", info.transform).transform;
            foreach (var _ in Asset<ScriptableObjects.PerkData>().perks)   // the editor's event wiring: hover, click
            {
                var trigger = Obj("Perk", info.perkItemsContainer, typeof(Button), typeof(EventTrigger), typeof(TMPro.TextMeshProUGUI)).GetComponent<EventTrigger>();
                foreach (var (id, call) in new (EventTriggerType, UnityEngine.Events.UnityAction<BaseEventData>)[] { (EventTriggerType.PointerEnter, info.OnPerkItemHover), (EventTriggerType.PointerClick, _ => info.ChoosePerk()) })
                {
                    var entry = new EventTrigger.Entry { eventID = id };
                    entry.callback.AddListener(call);
                    trigger.triggers.Add(entry);
                }
            }

            var logos = Add<LogoManager>(null, canvas, false);          // opened from the company info's logo
            logos.grid = Obj("Grid", logos.transform).transform;
            for (int i = 0; i < 5; i++) Obj("Logo" + i, logos.grid, typeof(Button), typeof(RawImage));
            Obj("AddLogo", logos.grid, typeof(Button));                  // the last child: the plus button
            menu.logoManager = logos;

            var upgrades = Add<UnlockChecker>("Upgrades", canvas);       // meta upgrades: open after a first game
            upgrades.key = "tutorialShown";
            Add<UpgradeManager>(upgrades.gameObject);
            SettingsOptions(Add<SettingsMenu>(null, canvas, false));
            var language = Add<ChangeLanguageUI>(null, canvas);
            language.languages = Obj("Languages", language.transform).transform;
            foreach (var _ in LanguageManager.languageData ? LanguageManager.languageData.languageData : Array.Empty<LanguageData.LanguageItem>())
                Obj("Language", language.languages, typeof(Button));

            Add<CanvasGroup>(Add<LoadingScreen>(null, canvas).gameObject).alpha = 0;   // singleton: active, faded out
            Add<CanvasGroup>(Add<Toast>(null, canvas).gameObject).alpha = 0;
            Add<Dialog>(null, canvas);                                   // hides itself in Awake
        }

        /// <summary>The settings panel's dropdowns with the editor's options (the menu's and the pause menu's).</summary>
        public static void SettingsOptions(SettingsMenu settings)
        {
            foreach (var (field, options) in new[] { ("screenMode", new[] { "Full screen", "Windowed" }), ("graphics", QualitySettings.names) })
            {
                var dropdown = Obj(field, settings.transform, typeof(TMPro.TMP_Dropdown)).GetComponent<TMPro.TMP_Dropdown>();
                dropdown.AddOptions(new System.Collections.Generic.List<string>(options));
                Set(settings, field, dropdown);
            }
        }
    }
}
