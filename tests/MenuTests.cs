/*
 * Drives the main menu scene and the new-game setup through command lines, then checks what
 * reaches the game scene or the saved data. Menu either starts from fresh data or only resets the
 * host, which keeps saved data so a second call acts as the next start. NewGame builds the command
 * script that WaitForGame expects to end in the game scene. The tests cover save slots and
 * profiles, setup choices, logos and custom textures, research upgrades, erasing data, settings
 * and language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's jobs, played through the example's menu scene.</summary>
    public class MenuTests
    {
        /// <summary>Starts the player on the menu scene (keeping the data folder unless fresh).</summary>
        internal static void Menu(bool fresh = true)
        {
            // With fresh false the saved data and settings stay, which is how the tests check what
            // is restored at the next start.
            if (fresh) Engine.Fresh(); else UnityHost.Reset();
            Example.Program.RegisterScenes();
            UnityHost.LoadScene(0);
            UnityHost.Frame();
        }

        /// <summary>
        /// Starts the given slot item, picks continent 0, confirms the dialog, clicks map item 0
        /// twice, types the company name, turns the tutorial off and starts.
        /// </summary>
        internal static string[] NewGame(int slot = 0, string name = "Acme") => new[]
        {
            $"call SaveSlotUIItem.{slot}.StartGame", "call ContinentSelectionUI.buttons.0", "call Dialog.Hide",
            "call MapUIItem.0.OnButtonClicked", "call MapUIItem.0.OnButtonClicked",
            $"type CompanyInfoUI.inputField {name}", "pick CompanyInfoUI.tutorialToggle 0", "call CompanyInfoUI.StartGame",
        };

        internal static void WaitForGame()
        {
            // Waits, with a limit of 5, for scene index 1 and a GameManager, then runs 1 more.
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && GameManager.singleton, 5));
            UnityHost.Run(1);
        }

        /// <summary>
        /// Joins every text under the component with "|", so Contains can search all its labels at
        /// once.
        /// </summary>
        static string Texts(Component c) => string.Join("|", c.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));

        [Fact]
        public void SaveSlotsShowTheirProfileContinueItAndDeleteOnlyIt()
        {
            Menu();
            Engine.Play(NewGame(1));
            WaitForGame();
            Engine.Play("call SaveManager.SaveAndQuit");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0 && MenuUI.singleton, 5));
            // Slots are sorted by sibling index so that array positions match the on-screen order.
            var slots = UnityEngine.Object.FindObjectsByType<SaveSlotUIItem>(FindObjectsSortMode.None).OrderBy(s => s.transform.GetSiblingIndex()).ToArray();
            Assert.Equal("Empty", slots[0].companyName.text);
            Assert.Equal("Acme", slots[1].companyName.text);
            Assert.Contains("8,000,000", slots[1].saveInfo.text);
            // The slot was set up on continent 0, and its info shows Asia.
            Assert.Contains("Asia", slots[1].saveInfo.text);
            Assert.Contains("Thin margins", slots[1].saveInfo.text);

            DataSerializer.ChangeProfile(2);                            // another saved profile, to be kept
            DataSerializer.Save("money", 5L);
            slots[1].DeleteSave();
            Assert.True(Dialog.singleton.gameObject.activeSelf);        // asks first
            DataSerializer.ChangeProfile(1);
            // The dialog is still open, so nothing is deleted yet.
            Assert.True(DataSerializer.HasKey("money"));
            // Hiding the dialog accepts it. Only profile 1, the one behind slot item 1, loses its
            // data, and profile 2 keeps its money.
            Engine.Play("call Dialog.Hide");
            Assert.Equal("Empty", slots[1].companyName.text);
            Assert.False(DataSerializer.HasKey("money"));
            DataSerializer.ChangeProfile(2);
            Assert.True(DataSerializer.HasKey("money"));
        }

        [Fact]
        public void ContinuingASavedSlotLoadsItsGame()
        {
            Menu();
            Engine.Play(NewGame(0, "Keeper"));
            WaitForGame();
            GameManager.singleton.currentMoney = 1234567;
            Engine.Play("call SaveManager.SaveAndQuit");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0 && MenuUI.singleton, 5));
            Engine.Play("call SaveSlotUIItem.0.StartGame");
            // A slot with a save skips continent selection and goes straight to loading.
            Assert.False(ContinentSelectionUI.singleton && ContinentSelectionUI.singleton.gameObject.activeInHierarchy);
            WaitForGame();
            Assert.False(GameStarter.isNewGame);
            Assert.Equal("Keeper", GameManager.singleton.companyName);
        }

        [Fact]
        public void NewGameSetupAppliesContinentMapPerkNameAndSandbox()
        {
            Menu();
            Util.SetResearch(100);
            Util.SetInt("startEmp", 7);                                 // the largest team: every member gets a desk
            // Hovering continent button 2 fills the continent panel's texts, which are searched
            // for its name.
            Engine.Play("call SaveSlotUIItem.0.StartGame", "call ContinentSelectionUI.buttons.2.EventTrigger.OnPointerEnter");
            var continentUI = UnityEngine.Object.FindObjectsByType<ContinentSelectionUI>(FindObjectsInactive.Include, FindObjectsSortMode.None)[0];
            Assert.Contains("North America", Texts(continentUI));
            Engine.Play("call ContinentSelectionUI.buttons.2");
            Assert.True(Dialog.singleton.gameObject.activeSelf);       // asks before saving
            Engine.Play("call Dialog.Hide");
            // The continent index is only saved after the dialog is accepted.
            Assert.Equal(2, DataSerializer.Load("continentIndex", -1));

            Util.SetResearch(20);                                       // too few for the city map: nothing bought
            // The city map costs 30 points, so with 20 the click changes nothing.
            Engine.Play("call MapUIItem.1.OnButtonClicked");
            Assert.Equal(20, Util.GetInt("researchPoint", 0));
            Util.SetResearch(100);
            Engine.Play("call MapUIItem.1.OnButtonClicked");                   // buy: 30 points
            Assert.Equal(70, Util.GetInt("researchPoint", 0));
            // The first click with enough points buys the map and the next one selects it.
            Engine.Play("call MapUIItem.1.OnButtonClicked");                   // select
            Assert.Equal(1, DataSerializer.Load("mapIndex", -1));

            // An empty name does not start the game; the field is filled with a default name
            // instead.
            Engine.Play("type CompanyInfoUI.inputField", "call CompanyInfoUI.StartGame");   // an empty name: refused, a name offered
            Assert.Equal("My Phone Company", CompanyInfoUI.singleton.inputField.text);
            Assert.NotEqual(1, SceneManager.GetActiveScene().buildIndex);
            Engine.Play("type CompanyInfoUI.inputField Acme", "call CompanyInfoUI.ChangePerk",
                "call CompanyInfoUI.perkItemsContainer.5.EventTrigger.OnPointerEnter");
            // Hovering perk item 5 shows its description.
            Assert.Equal("Phones of 80% quality or more sell 20% more.", CompanyInfoUI.singleton.perkItemDesc.text);
            Engine.Play("call CompanyInfoUI.perkItemsContainer.5.EventTrigger.OnPointerClick", "pick CompanyInfoUI.sandboxToggle 1",
                "pick CompanyInfoUI.tutorialToggle 1", "call CompanyInfoUI.StartGame");
            WaitForGame();

            var starter = GameStarter.singleton;
            Assert.True(starter.maps.GetChild(1).gameObject.activeSelf);
            Assert.False(starter.maps.GetChild(0).gameObject.activeSelf);
            Assert.Equal("perkHighEnd", PerkManager.singleton.currentPerk.perkName);
            // The chosen perk sets highEndMulti to 1.2, the 20 % more its description names.
            Assert.Equal(1.2f, SellCountCalculator.singleton.highEndMulti, 3);
            Assert.Equal("northAmerica", SellCountCalculator.singleton.currentContinent.continentName);
            Assert.Equal("Acme", GameManager.singleton.companyName);
            Assert.True(GameManager.singleton.isSandboxMode);
            var emp = EmployeeManager.singleton.hiredEmployeesData[0];
            // The first hired employee's salary matches its entry in allEmployees.
            Assert.Equal(EmployeeManager.singleton.allEmployees[emp.id].salary, emp.salary);
            // With startEmp at 7, seven desks have an employee on them.
            Assert.Equal(7, Office.OfficeFurnitureManager.singleton.desks.Count(d => d.employeeOnDesk));
            // With the tutorial on, pressing the designer's create button shows the research
            // step's dialog.
            Engine.Play("call PhoneDataCreator.OnCreateButtonClicked"); Assert.Equal(Util.Loc("researchPhone"), Dialog.singleton.titleTxt.text);   // the tutorial's designer step
        }

        [Fact]
        public void ALogoIsChosenAddedFromAFileAndDeleted()
        {
            Menu();
            Engine.Play("call SaveSlotUIItem.0.StartGame", "call ContinentSelectionUI.buttons.0", "call Dialog.Hide",
                "call MapUIItem.0.OnButtonClicked", "call MapUIItem.0.OnButtonClicked",
                "call MenuUI.logoManager.gameObject.SetActive true", "call LogoManager.grid.2");
            var logos = GameTextureManager.singleton.logos;
            Assert.Same(logos[2], CompanyInfoUI.singleton.icon.texture);
            Assert.Equal(2, DataSerializer.Load("ChosenLogoIndex", 0));

            var png = Path.Combine(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH"), "mine.png");
            var tex = new Texture2D(3, 2);
            // Writes a 3×2 PNG into the persistent data folder for the file command to hand to the
            // add-texture button.
            File.WriteAllBytes(png, tex.EncodeToPNG());
            int before = logos.Count;
            Engine.Play("call MenuUI.logoManager.gameObject.SetActive true", "file " + png, "call LogoManager.OnAddTextureClicked");
            // The added logo is appended after a short run, so its index is the old count.
            UnityHost.Run(0.1f);
            Assert.Equal(before + 1, logos.Count);
            Assert.Equal(3, logos[^1].width);
            Engine.Play($"call LogoManager.grid.{before}");
            Assert.Same(logos[before], CompanyInfoUI.singleton.icon.texture);

            // Deleting the custom logo removes it from the list, clears the CustomLogo key and
            // resets the choice and icon to logo 0.
            Engine.Play("call MenuUI.logoManager.gameObject.SetActive true", "call LogoManager.OnCustomLogoDeleted");
            Assert.Equal(before, logos.Count);
            Assert.False(Util.HasKey("CustomLogo"));
            Assert.Equal(0, DataSerializer.Load("ChosenLogoIndex", -1));
            Assert.Same(logos[0], CompanyInfoUI.singleton.icon.texture);
        }

        [Fact]
        public void ASavedLogoAndCustomTexturesAreLoadedBeforeTheTexturesAreReadyAndKnowTheirIds()
        {
            var dir = Engine.Fresh();
            foreach (var name in new[] { "logo.png", "wood.png" }) File.WriteAllBytes(Path.Combine(dir, name), new Texture2D(3, 2).EncodeToPNG());
            // The custom logo path and texture list are saved before the menu starts, and
            // Menu(false) keeps them.
            Util.SetString("CustomLogo", Path.Combine(dir, "logo.png"));
            DataSerializer.Save("CustomTextures", new List<string> { Path.Combine(dir, "wood.png") });
            Menu(false);
            var m = GameTextureManager.singleton;
            Assert.True(UnityHost.RunUntil(() => m.isReady, 5));
            Assert.Equal(m.defaultTextureCount + 1, m.textures.Count);   // the custom texture is in when ready
            // The default textures take ids from 0, so the first custom texture's id equals
            // defaultTextureCount.
            Assert.Equal(m.defaultTextureCount, m.GetIdByTexture(m.textures[^1]));
        }

        [Fact]
        public void UpgradesAreBoughtWithResearchSavedAndRestoredAndTheLockedOneStaysLocked()
        {
            Menu();
            var upgrades = UnityEngine.Object.FindObjectsByType<UnlockChecker>(FindObjectsSortMode.None).Single(u => u.key == "tutorialShown");
            Assert.True(upgrades.lockMask.activeSelf);                  // locked until a first game began
            Util.SetInt("tutorialShown", 1);
            Util.SetResearch(30);
            upgrades.gameObject.SetActive(false);
            // Deactivating and reactivating the object makes the lock check run again after the
            // key is set.
            upgrades.gameObject.SetActive(true);
            Assert.False(upgrades.lockMask.activeSelf);

            var items = UnityEngine.Object.FindObjectsByType<UpgradeUIItem>(FindObjectsSortMode.None).OrderBy(u => u.transform.GetSiblingIndex()).ToArray();
            var fund = items.Single(i => i.upgradeItem.title == "startFund");
            Engine.Play($"call UpgradeUIItem.{Array.IndexOf(items, fund)}.OnUpgradeClicked");
            // startFund costs 10 of the 30 points and sets the starting fund to 9,000,000.
            Assert.Equal(20, Util.GetInt("researchPoint", 0));
            Assert.Equal(9000000, Util.GetInt("startFund", 0));

            var emp = items.Single(i => i.upgradeItem.title == "startEmp");   // costs 20: bought, then too few points
            emp.OnUpgradeClicked();
            // startEmp costs 20: the first click buys it with the last 20 points, and the second
            // does nothing with 0 left.
            emp.OnUpgradeClicked();
            Assert.Equal(0, Util.GetInt("researchPoint", 0));
            Assert.Equal(4, Util.GetInt("startEmp", 0));

            var locked = items.Single(i => i.upgradeItem.isLocked);
            Util.SetResearch(1000);
            upgrades.gameObject.SetActive(false);
            upgrades.gameObject.SetActive(true);
            // Even with 1000 points, the locked item buys nothing and keeps its button off.
            locked.OnUpgradeClicked();
            Assert.False(locked.upgradeButton.interactable);
            Assert.Equal("Full version only", locked.priceText.text);
            Assert.Equal(1000, Util.GetInt("researchPoint", 0));
            // Reactivating the panel restores each item's saved level, so startFund shows level 1
            // and its value without separators.
            Assert.Equal(1, fund.upgradeItem.currentLevel);             // Init restored the level
            Assert.Equal("9000000", fund.currentVal.text);
        }

        [Fact]
        public void EraseAllDataAsksThenShowsZeroResearch()
        {
            Menu();
            Util.SetResearch(55);
            Engine.Play("call MenuUI.ShowDeletePrefDialog", "call Dialog.Hide");
            Assert.Equal("<sprite=8> 0", MenuUI.singleton.researchText.text);
            // Accepting the dialog erases the saved research, and the menu shows 0.
            Assert.False(Util.HasKey("researchPoint"));
        }

        [Fact]
        public void SettingsChosenInTheMenuAreAppliedAtTheNextStart()
        {
            Menu();
            // Two passes with opposite choices, so each restored value must differ from the
            // previous pass.
            foreach (var (mode, quality, music) in new[] { (1, 0, 0.2f), (0, 1, 0.7f) })
            {
                Engine.Play("call SettingsMenu.Show", $"pick SettingsMenu.screenMode {mode}", $"pick SettingsMenu.graphics {quality}",
                    $"pick SettingsMenu.musicVolume {music}", $"pick SettingsMenu.reversedRotating {1 - mode}");
                Menu(false);                                             // the next start
                // Mode 0 is restored as FullScreenWindow and 1 as Windowed.
                Assert.Equal(mode == 0 ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, Screen.fullScreenMode);
                Assert.Equal(quality, QualitySettings.GetQualityLevel());
                Engine.Play("call SettingsMenu.Show");
                var settings = UnityEngine.Object.FindObjectsByType<SettingsMenu>(FindObjectsSortMode.None)[0];
                Assert.Equal(mode, settings.screenMode.value);
                // The music volume is restored to within three decimal places.
                Assert.Equal(music, settings.musicVolume.value, 3);
                Assert.Equal(mode == 0, settings.reversedRotating.isOn);
            }
        }

        [Fact]
        public void AChosenLanguageIsSavedAndShownAtTheNextStart()
        {
            Menu();
            Engine.Play("call ChangeLanguageUI.SetLanguage 简体中文");
            // The language is saved under the language key at once.
            Assert.Equal("简体中文", Util.GetString("language"));
            Menu(false);
            Assert.Equal("简体中文", Assets.SimpleLocalization.Scripts.LocalizationManager.Language);
            var slot = UnityEngine.Object.FindObjectsByType<SaveSlotUIItem>(FindObjectsSortMode.None)[0];
            // After the restart the localization uses the saved language, and the empty slot's
            // label is shown in it.
            Assert.Equal("空", slot.companyName.text);
        }
    }
}
