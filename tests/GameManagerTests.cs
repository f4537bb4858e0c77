/*
 * Checks the singleton base class and the GameManager's money, income and day clock. Each test
 * starts from Engine.Fresh and builds its objects by hand instead of loading a scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GameManagerTests
    {
        /// <summary>
        /// An empty subclass, so the singleton base can be tested with no game behaviour attached.
        /// </summary>
        private class Probe : SingletonBehaviour<Probe> { }

        [Fact]
        public void NewestSingletonWinsAndAnnouncesItself()
        {
            Engine.Fresh();
            var created = 0;
            Probe.onSingletonCreated = () => created++;
            // Two Probes are made in turn. The later one must hold singleton, and the creation
            // callback must have fired for both.
            new GameObject("a", typeof(Probe));
            var second = new GameObject("b", typeof(Probe)).GetComponent<Probe>();
            Assert.Same(second, Probe.singleton);
            Assert.Equal(2, created);
        }

        private static GameManager NewGameManager()
        {
            var go = new GameObject("GameManager");
            // The object stays inactive while the component is added, so dayProgress is already
            // set when Awake and OnEnable run on activation.
            go.SetActive(false);
            var gm = go.AddComponent<GameManager>();
            gm.dayProgress = new GameObject("dayProgress").AddComponent<Image>();
            go.SetActive(true);
            return gm;
        }

        [Fact]
        public void MoneyBooksIncomeAndCutsTheInvestorsShare()
        {
            Engine.Fresh();
            var gm = NewGameManager();
            gm.currentTime = new DateTime(2014, 5, 1);
            gm.investedPercentage = 0.25f;
            // With a 25 % investor share, adding 1000 books only 750, but spending 300 takes the
            // full 300. The year's income still counts the gross 1000.
            var before = gm.currentMoney;
            gm.currentMoney += 1000;
            gm.currentMoney -= 300;
            Assert.Equal(before + 750 - 300, gm.currentMoney);
            gm.currentTime = new DateTime(2015, 1, 1);
            Assert.Equal(1000, gm.GetLastYearIncome());
            gm.investedPercentage = 0;
            gm.currentMoney += 123456789;                               // whole amounts stay exact
            Assert.Equal(before + 450 + 123456789, gm.currentMoney);
        }

        [Fact]
        public void DaysPassAtGameSpeed()
        {
            Engine.Fresh();
            var gm = NewGameManager();
            var days = 0;
            gm.onDayPassed += () => days++;
            var start = gm.currentTime;
            gm.gameSpeed = 1f;
            // At speed 1, 3.1 of run time passes three whole days and no more. After PauseGame, a
            // further 2 adds none.
            UnityHost.Run(3.1f);
            Assert.Equal(3, days);
            Assert.Equal(start.AddDays(3), gm.currentTime);
            gm.PauseGame();
            UnityHost.Run(2f);
            Assert.Equal(3, days);
        }
    }
}
