using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh player for each test: its own data folder, no objects, time at zero.</summary>
    public static class Engine
    {
        public static string Fresh()
        {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
            UnityHost.Reset();
            return dir;
        }

        /// <summary>Plays example command lines, one frame after each, as the example does.</summary>
        public static void Play(params string[] lines)
        {
            foreach (var line in lines)
            {
                Example.Program.Run(line);
                UnityHost.Frame();
            }
        }

        /// <summary>A new game started from the example's menu as example/new-game.txt does, until its staff are hired.</summary>
        public static void NewGame(Action before = null)
        {
            Fresh();
            before?.Invoke();
            Example.Program.RegisterScenes();
            UnityHost.LoadScene(0);
            Play("call SaveSlotUIItem.0.StartGame", "call ContinentSelectionUI.buttons.1", "call Dialog.Hide",
                "call MapUIItem.0.OnButtonClicked", "call MapUIItem.0.OnButtonClicked",
                "type CompanyInfoUI.inputField Phonetastic", "pick CompanyInfoUI.tutorialToggle 0", "call CompanyInfoUI.StartGame");
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && GameManager.singleton
                && EmployeeManager.singleton.hiredEmployees.Count > 0, 5));
        }
    }
}
