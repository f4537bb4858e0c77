/*
 * Start-up checks on a new game. The first test subscribes its own exception collector only for
 * the test's duration. It checks the company name and continent saved by the menu, runs 60 game
 * days, then checks staff, desks, money paid out and that no exception was logged. The second test
 * sets startEmp to 4 in the callback given to NewGame and expects employees 0..3 hired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The start: the example's menu scene, a new game set up as example/new-game.txt does, the game scene running.</summary>
    public class StartTests
    {
        [Fact]
        public void NewGameFromTheMenuRunsTheGameScene()
        {
            var errors = new List<string>();
            // Any exception counts here, whatever its text.
            Action<LogType, string> onLog = (t, s) => { if (t == LogType.Exception) errors.Add(s); };
            Debug.onLog += onLog;
            try
            {
                // Clearing the list through the callback drops what earlier objects logged, so
                // only this game's exceptions remain.
                Engine.NewGame(errors.Clear);
                Assert.Equal("Phonetastic", DataSerializer.Load("companyName", ""));
                Assert.Equal(1, DataSerializer.Load("continentIndex", -1));

                var game = GameManager.singleton;
                var start = game.currentTime;
                // Sixty game days must pass within a limit of 200.
                Assert.True(UnityHost.RunUntil(() => (game.currentTime - start).TotalDays >= 60, 200));
                // When startEmp is not set, 3 employees are expected.
                Assert.Equal(Util.GetInt("startEmp", 3), EmployeeManager.singleton.hiredEmployees.Count);
                Assert.True(OfficeFurnitureManager.singleton.desks.Count >= EmployeeManager.singleton.hiredEmployees.Count);
                // Money below the starting fund (default 8000000) shows that costs were paid.
                Assert.True(game.currentMoney < Util.GetInt("startFund", 8000000), "salaries and rent were paid");
                Assert.True(errors.Count == 0, string.Join("\n", errors));
            }
            finally { Debug.onLog -= onLog; }
        }

        [Fact]
        public void TheStartEmpUpgradeStartsTheGameWithThatManyEmployees()
        {
            Engine.NewGame(() => Util.SetInt("startEmp", 4));
            UnityHost.Run(1);
            // Ids are sorted, so the order of hiring does not matter.
            Assert.Equal(new[] { 0, 1, 2, 3 }, EmployeeManager.singleton.hiredEmployees.Select(e => e.id).OrderBy(i => i));
        }
    }
}
