/*
 * Plays a new game through the menu and checks, by running frames with UnityHost and sending
 * scripted input through Engine.Play, how the game's clock, speed keys, panels, notices, saving
 * and loading, bankruptcy, demo limit, sandbox mode and cheat code behave. Almost every test
 * begins with Game(), which chains the menu helpers imported from MenuTests and returns
 * GameManager.singleton. Time is measured in UnityHost seconds, where each frame is 0.02 s, so
 * Run(3) is 150 frames. Game speed works as days per second: 0.75 is the running speed, 1.5 the
 * faster one and 0 paused.
 */
using System;
using System.IO;
using System.Linq;
using DefaultNamespace;
using Newtonsoft.Json.Linq;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Tests.MenuTests;

namespace Tests
{
    /// <summary>The running game's clock, notices, saving and loading, bankruptcy, the demo's end, sandbox and cheats.</summary>
    public class ClockSaveTests
    {
        /// <summary>
        /// The name defaults to Acme, which the save test later looks for in the first save slot's
        /// text.
        /// </summary>
        static GameManager Game(string name = "Acme")
        {
            Menu();
            Engine.Play(NewGame(0, name));
            WaitForGame();
            return GameManager.singleton;
        }

        /// <summary>
        /// RunUntil with 5 s checks the condition before each of 250 frames and once more after
        /// them; the test fails unless scene 0 is active with a MenuUI by then.
        /// </summary>
        static void BackToMenu() => Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 0 && MenuUI.singleton, 5));

        /// <summary>
        /// The texts of every TMP_Text under the component are joined with '|', so one assertion
        /// can check both which labels show and their order, as with the message slots below.
        /// </summary>
        static string TextOf(Component c) => string.Join("|", c.GetComponentsInChildren<TMPro.TMP_Text>().Select(t => t.text));

        [Fact]
        public void DaysPassAtGameSpeedKeysPauseAndChangeSpeedAndTheTopBarFollows()
        {
            var game = Game();
            var ui = UIManager.singleton;
            // Space pauses the game: the speed is 0, and 150 frames later the date has not moved.
            Engine.Play("key Space");
            Assert.Equal(0, game.gameSpeed);
            var day = game.currentTime;
            UnityHost.Run(3);
            Assert.Equal(day, game.currentTime);
            Engine.Play("key Alpha2");
            Assert.Equal(1.5f, game.gameSpeed);
            UnityHost.Run(2);                                          // 2 s at 1.5 days a second
            Assert.InRange((game.currentTime - day).TotalDays, 2, 3);
            Assert.Equal(game.currentTime.ToShortDateString(), ui.date.text);
            Engine.Play("key Alpha1");
            Assert.Equal(0.75f, game.gameSpeed);

            // The change shows at once in MoneyChangeUI, while the top bar's money label only
            // counts toward the new total; after 1.5 s (75 frames) it must read sprite 0 and the
            // total with thousands separators.
            game.AddMoney(-5000);
            UnityHost.Frame();
            Assert.Contains("-5000", MoneyChangeUI.singleton.text.text);
            Assert.NotEqual($"<sprite=0> {game.currentMoney:n0}", ui.money.text);   // counting toward it
            UnityHost.Run(1.5f);
            Assert.Equal($"<sprite=0> {game.currentMoney:n0}", ui.money.text);
            // These labels are checked with no frame run after the assignment, so the test
            // requires the setters themselves to update the top bar.
            game.fanCnt = 321;
            game.refreshTokens = 4;
            Assert.Contains("321", ui.fans.text);
            Assert.Contains("4", ui.refreshTokens.text);
        }

        [Fact]
        public void PanelsPauseUntilTheLastClosesAndEscapeClosesThenOpensThePauseMenu()
        {
            var game = Game();
            var ui = UIManager.singleton;
            // Each Show pauses the game, and the game only goes back to 0.75 once Switch has
            // closed both objects.
            var (a, b) = (new GameObject("a"), new GameObject("b"));
            ui.Show(a, false);
            ui.Show(b, false);
            ui.Switch(a, false);
            Assert.Equal(0, game.gameSpeed);                             // two open, one closed: still paused
            ui.Switch(b, false);
            Assert.Equal(0.75f, game.gameSpeed);

            // With a panel open, the first Escape only closes that panel and leaves the speed at
            // 0.75. A second Escape opens the pause menu and pauses, and a third closes the menu
            // and resumes.
            ui.Show(a, true);
            Engine.Play("key Escape");                                         // closes the panel first
            Assert.False(a.activeSelf);
            Assert.False(ui.pauseMenu.gameObject.activeSelf);
            Assert.Equal(0.75f, game.gameSpeed);
            Engine.Play("key Escape");                                         // then opens the pause menu
            Assert.True(ui.pauseMenu.gameObject.activeSelf);
            Assert.Equal(0, game.gameSpeed);
            Engine.Play("key Escape");
            Assert.False(ui.pauseMenu.gameObject.activeSelf);
            Assert.Equal(0.75f, game.gameSpeed);
        }

        [Fact]
        public void DialogToastAndMessagesNotifyThePlayer()
        {
            var game = Game();
            int confirmed = 0, cancelled = 0;
            // A shown dialog pauses the game, and its cancel button runs only the second callback
            // before resuming at 0.75.
            Dialog.singleton.Show("T", "Body", "Yes", () => confirmed++, "No", () => cancelled++);
            Assert.Equal(0, game.gameSpeed);
            Engine.Play("call Dialog.cancelBtn.transform.Button");                            // the cancel button
            Assert.Equal((0, 1), (confirmed, cancelled));
            Assert.Equal(0.75f, game.gameSpeed);
            Dialog.singleton.Show("T", "Body", "Yes", () => confirmed++, "No", () => cancelled++);
            // Hide counts as confirming, so the tally goes from (0, 1) to (1, 1).
            Dialog.singleton.Hide();
            Assert.Equal((1, 1), (confirmed, cancelled));

            // highlightBtnIndex 1 puts the event system's selection on the No button.
            Dialog.singleton.Show("T", "Body", "Yes", null, "No", null, highlightBtnIndex: 1);
            Assert.Equal("No", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.GetComponentInChildren<TMPro.TMP_Text>().text);
            Dialog.singleton.Hide();

            Engine.Play("call UIManager.pauseToggle.HoverHintUI.OnPointerEnter");   // hovering the pause button
            Assert.Contains("[", ButtonHint.singleton.text.text);
            Assert.True(ButtonHint.singleton.gameObject.activeInHierarchy);
            Hint.singleton.Show("tip");
            Assert.Equal("tip", Hint.singleton.hintText.text);
            Toast.instance.Show("hello", 3);
            Assert.Contains("hello", TextOf(Toast.instance));
            // Five 2 s messages go out, but after 0.5 s (25 frames) only the first three have a
            // slot. After a further 2.2 s those three have expired, and m3 and m4 are the only
            // ones shown.
            for (int i = 0; i < 5; i++) MessageUI.singleton.ShowMessage("m" + i, 2);
            UnityHost.Run(0.5f);
            Assert.Equal("m0|m1|m2", TextOf(MessageUI.singleton));     // three slots
            UnityHost.Run(2.2f);
            Assert.Equal("m3|m4", TextOf(MessageUI.singleton));
        }

        /// <summary>
        /// This reads profile 0's JSON from persistentDataPath, so two saves can be compared key by
        /// key.
        /// </summary>
        static JObject Store() => JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "profile0.json")));

        [Fact]
        public void SaveThenContinueFromTheMenuRestoresEveryManager()
        {
            var game = Game();
            SaveManager.singleton.autoSaveDays = 3;                     // the autosave
            // No money key exists yet. At 0.75 days a second, 6 s covers 4.5 days, which is more
            // than the 3-day autosave period.
            Assert.False(DataSerializer.HasKey("money"));
            Assert.True(UnityHost.RunUntil(() => DataSerializer.HasKey("money"), 6));
            game.AddMoney(4321);
            game.fanCnt = 1234;
            game.refreshTokens = 7;
            game.currentTime = new DateTime(2014, 1, 2);              // so 2013's income is last year's
            var income = game.GetLastYearIncome();
            Assert.True(income > 0);
            // Pausing before saving keeps the clock still while money and staff are recorded for
            // comparison after the reload.
            Engine.Play("key Space", "call SaveManager.Save");
            var saved = Store();
            // After 0.3 s (15 frames), the saved indicator's CanvasGroup must be fully shown.
            UnityHost.Run(0.3f);
            Assert.Equal(1, SaveManager.singleton.saveSuccess.GetComponent<CanvasGroup>().alpha);   // "saved" shows
            long money = game.currentMoney;
            var staff = EmployeeManager.singleton.hiredEmployeesData.Select(e => (e.id, e.ability)).ToList();

            // SaveAndQuit returns to the menu, where the first save slot item must show the
            // company name.
            Engine.Play("call SaveManager.SaveAndQuit");
            BackToMenu();
            Assert.Contains("Acme", TextOf(UnityEngine.Object.FindObjectsByType<SaveSlotUIItem>(FindObjectsSortMode.None).Single(s => s.transform.GetSiblingIndex() == 0)));
            // Starting slot 0 must load scene 1 within 5 s. The loaded game must then match the
            // recorded money, fans, tokens, date, last year's income and staff ids with their
            // abilities.
            Engine.Play("call SaveSlotUIItem.0.StartGame");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && GameManager.singleton, 5));
            GameManager.singleton.PauseGame();                          // no day may pass before the second save
            UnityHost.Run(1);
            // From here on, game is the singleton of the loaded scene, not the one that saved.
            game = GameManager.singleton;
            Assert.Equal((money, 1234L, 7, new DateTime(2014, 1, 2), income),
                (game.currentMoney, game.fanCnt, game.refreshTokens, game.currentTime, game.GetLastYearIncome()));
            Assert.Equal(staff, EmployeeManager.singleton.hiredEmployeesData.Select(e => (e.id, e.ability)).ToList());

            SaveManager.singleton.Save();                               // what was loaded saves the same again
            var again = Store();
            // Saving what was loaded must give the same JSON for every key of the first save
            // except merchantCd, which is left out; a failure names the key and both values.
            foreach (var key in saved.Properties().Select(p => p.Name).Where(k => k != "merchantCd"))
                Assert.True(JToken.DeepEquals(saved[key], again[key]), $"{key}: {saved[key]} -> {again[key]}");
        }

        [Fact]
        public void BankruptcyWarnsCountsResetsAndItsChoiceSeedsTheNextGame()
        {
            var game = Game();
            // With maxBrokenDays at 3, the money is set to -100 (the current money subtracted,
            // minus 100 more). By the next frame a dialog must name 3 days.
            game.maxBrokenDays = 3;
            game.AddMoney(-(int)game.currentMoney - 100);
            UnityHost.Frame();
            Assert.True(Dialog.singleton.isShowing);
            Assert.True(TextOf(Dialog.singleton).Contains("3 days"), TextOf(Dialog.singleton));
            Engine.Play("call Dialog.Hide");
            // Once at least one day has been counted off, 1000 lifts the money above zero, and 1.5
            // s later untilBankruptDays is back at 3.
            UnityHost.RunUntil(() => game.untilBankruptDays < 3, 5);
            game.AddMoney(1000);                                        // back above zero: the count starts again
            UnityHost.Run(1.5f);
            Assert.Equal(3, game.untilBankruptDays);
            // Going negative again with no rescue lets the count run out within 10 s, which shows
            // brokeUI, pauses the game and lists the days in business.
            game.AddMoney(-2000);
            Engine.Play("call Dialog.Hide");
            Assert.True(UnityHost.RunUntil(() => game.brokeUI.activeSelf, 10));
            Assert.Equal(0, game.gameSpeed);
            Assert.Contains("Days in business", TextOf(game.brokeUI.transform));

            // From brokeUI the player picks employee toggles 2, 0 and 1 and confirms twice. Three
            // ids end up stored under SelectedEmployees, and the next new game must hire exactly
            // those ids, compared sorted so their order does not matter.
            Engine.Play("call BrokeUI.OnClicked", "call EmployeeSelectionUI.toggleButtons.2.OnClicked",
                "call EmployeeSelectionUI.toggleButtons.0.OnClicked", "call EmployeeSelectionUI.toggleButtons.1.OnClicked",
                "call EmployeeSelectionUI.confirmButton.OnClicked", "call EmployeeSelectionUI.confirmButton.OnClicked");
            BackToMenu();
            var chosen = DataSerializer.Load2<int[]>("SelectedEmployees", null);
            Assert.Equal(3, chosen.Length);
            Engine.Play(NewGame(0, "Again"));
            WaitForGame();
            Assert.Equal(chosen.OrderBy(i => i), EmployeeManager.singleton.hiredEmployees.Select(e => e.id).OrderBy(i => i));
        }

        [Fact]
        public void GiveUpForcesBankruptcy()
        {
            var game = Game();
            // The pause menu's GiveUp must show brokeUI and pause with no frame run in between.
            Engine.Play("key Escape", "call PauseMenu.GiveUp");
            Assert.True(game.brokeUI.activeSelf);
            Assert.Equal(0, game.gameSpeed);
        }

        [Fact]
        public void TheDemoEndsOn2015_01_02AndStaysPaused()
        {
            var game = Game();
            // Starting from 31 Aug 2014, the month rolls over within 3 s and a toast mentions the
            // demo.
            game.currentTime = new DateTime(2014, 8, 31);
            Assert.True(UnityHost.RunUntil(() => game.currentTime.Day == 1, 3));
            Assert.Contains("demo", TextOf(Toast.instance).ToLowerInvariant());
            // From 1 Jan 2015, the demo screen shows within 3 s and pauses the game. Unpausing,
            // setting speed 2 and resuming all leave it stopped, so after 3 more seconds the date
            // is still 2 Jan 2015.
            game.currentTime = new DateTime(2015, 1, 1);
            Assert.True(UnityHost.RunUntil(() => DemoLimiter.singleton.demoUI.activeSelf, 3));
            Assert.True(game.gameSpeed == 0, $"{game.currentTime} {Dialog.singleton.isShowing} {TextOf(Dialog.singleton)}");
            UIManager.singleton.TogglePause(false);                     // no way round it
            UIManager.singleton.SetGameSpeed(2);
            game.ResumeGame();
            UnityHost.Run(3);
            Assert.Equal(new DateTime(2015, 1, 2), game.currentTime);
            // JoinCommunity opens exactly one URL, which is recorded in Application.openedURLs.
            Engine.Play("call DemoLimiter.JoinCommunity");
            Assert.Single(Application.openedURLs);
            Engine.Play("call DemoLimiter.BackToMenu");
            BackToMenu();
            // Back at the menu, profile 0's stored time is 2 Jan 2015, so the game was saved where
            // the demo ended.
            DataSerializer.ChangeProfile(0);
            Assert.Equal(new DateTime(2015, 1, 2), DataSerializer.Load<DateTime>("time"));
        }

        [Fact]
        public void ASandboxGameKeepsThePlayersResearchPoints()
        {
            Menu();
            // Sets 25 research points first. NewGame()[..^1] runs every step but the last, so the
            // sandbox toggle can be picked before the game starts.
            Util.SetResearch(25);
            Engine.Play(NewGame()[..^1]);
            Engine.Play("pick CompanyInfoUI.sandboxToggle 1", "call CompanyInfoUI.StartGame");
            WaitForGame();
            Assert.True(GameManager.singleton.isSandboxMode);
            Engine.Play("call SaveManager.SaveAndQuit");
            BackToMenu();
            // After saving and quitting a sandbox game, the menu still shows the 25 research
            // points.
            Assert.Equal("<sprite=8> 25", MenuUI.singleton.researchText.text);
        }

        [Fact]
        public void SandboxSetsValuesAndTheCheatCodeHires()
        {
            var game = Game();
            // The sandbox panel pauses the game; Confirm applies the typed money, fans and tokens
            // and resumes at 0.75.
            Engine.Play("call SandboxUI.Show");
            Assert.Equal(0, game.gameSpeed);
            Engine.Play("type SandboxUI.money 123456", "type SandboxUI.fanCnt 777", "type SandboxUI.refreshTokens 9", "call SandboxUI.Confirm");
            Assert.Equal((123456L, 777L, 9, 0.75f), (game.currentMoney, game.fanCnt, game.refreshTokens, game.gameSpeed));

            var staff = EmployeeManager.singleton;
            // A wrong code typed in the cheat input gives an Invalid toast.
            Engine.Play("key Escape", "type CheatController.cheatInput WRONG", "call CheatController.ConfirmCheatCode");
            Assert.Contains("Invalid", TextOf(Toast.instance));
            staff.FireEmployee(staff.hiredEmployeesData[0]);            // a free desk for the code's employee
            UnityHost.Frame();
            // The GENIUS code must hire the employee with id 20.
            Engine.Play("key Escape", "type CheatController.cheatInput GENIUS", "call CheatController.ConfirmCheatCode");
            Assert.Contains(staff.hiredEmployees, e => e.id == 20);
        }
    }
}
