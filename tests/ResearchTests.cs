/*
 * Tests for part research, own part development, part ageing, part release news and market intel.
 * Each test starts a fresh game through Engine.NewGame, then drives it with Engine.Play commands,
 * direct calls and UnityHost runs. Exceptions whose text names one of the listed research types go
 * into one shared static list, and NoErrors fails the test if that list is not empty. Row and Part
 * find the panel row and the part item by the name they show, and RunDays advances game time
 * within a time limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Part research, own part development, parts ageing, part release news and market intel, in a new
    /// game started from the example's menu.</summary>
    public class ResearchTests
    {
        /// <summary>
        /// Shared by every test in the class, so each game depends on NewGame clearing it before
        /// that game runs.
        /// </summary>
        static readonly List<string> s_errors = new List<string>();

        static GameManager NewGame()
        {
            // Removing the handler before adding it again keeps exactly one subscription however
            // many tests run. Without the removal, each exception would be recorded once per
            // earlier game.
            Debug.onLog -= OnLog;
            Debug.onLog += OnLog;
            Engine.NewGame(s_errors.Clear); // what the last test's objects log as they go is not this game's
            return GameManager.singleton;
        }

        static void OnLog(LogType t, string s)
        {
            // Only exception logs count, and only when the text contains one of these names. Any
            // is given s.Contains as its predicate.
            if (t == LogType.Exception && new[] { "AttrResearch", "AddResearchAttrUI", "AttrDevelop", "MooresLaw", "AttrPublish", "MarketPreference" }.Any(s.Contains))
                s_errors.Add(s);
        }

        /// <summary>The dialog's message once its text has finished typing out.</summary>
        static string Message()
        {
            // Two seconds of host time lets the typing finish, so the full text is read.
            UnityHost.Run(2f);
            return Dialog.singleton.msgTxt.text;
        }

        /// <summary>
        /// The failure message lists every collected exception, one per line.
        /// </summary>
        static void NoErrors() => Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));

        /// <summary>The active research rows the panel shows, by the part name they show.</summary>
        static AttrResearchItemUI Row(string part) =>
            Object.FindObjectsByType<AttrResearchItemUI>(FindObjectsSortMode.None).Single(r => r.attrName.text.EndsWith(part));

        /// <summary>
        /// Flattens each List&lt;AttrItem&gt; that Util.GetListOfType finds among the fields of
        /// every mobileAttrs entry, and returns the first part whose val matches. First throws if
        /// no part matches.
        /// </summary>
        static AttrItem Part(string val) => Object.FindObjectOfType<AttrPublishManager>().mobileAttrs
            .SelectMany(m => Util.GetListOfType<List<AttrItem>>(m, m.GetType().GetFields())).SelectMany(l => l).First(a => a.val == val);

        static void RunDays(GameManager game, int days)
        {
            // The target date is fixed before running, and >= accepts overshooting it.
            var until = game.currentTime.AddDays(days);
            // The limit grows with the span: 3 days allow 11.
            Assert.True(UnityHost.RunUntil(() => game.currentTime >= until, days * 2 + 5));
        }

        /// <summary>
        /// Checks charging, queueing, the cancel refund and in-order completion across the
        /// processor, RAM and rear camera tabs.
        /// </summary>
        [Fact]
        public void ResearchIsPaidQueuedRefundedAndFinishedInOrder()
        {
            var game = NewGame();
            var research = AttrResearchManager.singleton;
            Engine.Play("call AddResearchAttrUI.Show 0"); // processors
            // Money is read before the first start so the price is the drop in money.
            var money = game.currentMoney;
            var soc = Row("S2 dual-core 1.5 GHz");
            Assert.Equal("Research", soc.buttonText.text);
            soc.StartResearch();
            // Closes the dialog opened by starting the research.
            Engine.Play("call Dialog.Hide");
            var socPrice = money - game.currentMoney;
            Assert.True(socPrice > 0);
            Engine.Play("call AddResearchAttrUI.tabButtonManager.buttons.1"); // RAM
            Row("1 GB RAM").StartResearch();
            // The second research does not start at once; its dialog mentions the queue.
            Assert.Contains("queue", Message());
            Engine.Play("call Dialog.Hide");
            Engine.Play("call AddResearchAttrUI.tabButtonManager.buttons.16"); // rear cameras
            // Money is read again so the camera's price excludes the earlier charges.
            money = game.currentMoney;
            Row("8 MP camera").StartResearch();
            Engine.Play("call Dialog.Hide");
            var camPrice = money - game.currentMoney;
            // The queue keeps the order in which the research was started.
            Assert.Equal(new[] { "S2 dual-core 1.5 GHz", "1 GB RAM", "8 MP camera" }, research.onGoingResearches.Select(r => r.attrToResearch.val));

            // Cancelling from the in-research tab refunds the price.
            Engine.Play("call AddResearchAttrUI.showTypeTab.buttons.1");
            // On the in-research tab the same button reads "Cancel research", and StartResearch
            // cancels.
            Assert.Equal("Cancel research", Row("8 MP camera").buttonText.text);
            Row("8 MP camera").StartResearch();
            Engine.Play("call Dialog.Hide"); // confirm the cancel
            // Money equals its value before the camera was started, so the whole price came back.
            Assert.Equal(money, game.currentMoney);
            Assert.Equal(camPrice > 0, true);
            Assert.Equal(2, research.onGoingResearches.Count);

            // Only the first in the queue advances; when done it is researched and listed by the designer.
            Engine.Play("key Escape");
            // The queue head and its total length are captured before any days pass.
            var first = research.onGoingResearch;
            var days = first.totalDays;
            RunDays(game, 3);
            // After 3 days the head has at least 2 days of progress while the second item still
            // has none.
            Assert.True(first.days >= 2 && research.onGoingResearches[1].days == 0);
            Assert.True(research.progress.fillAmount > 0);
            // The counter shows the two items still queued.
            Assert.Equal("2", research.researchCntText.text);
            Assert.True(UnityHost.RunUntil(() => research.IsResearched(Part("S2 dual-core 1.5 GHz")), days * 2));
            Assert.False(research.IsResearched(Part("1 GB RAM")));
            // Once the head completes, the next item in the queue takes its place.
            Assert.Equal("1 GB RAM", research.onGoingResearch.attrToResearch.val);
            Assert.Contains("S2 dual-core 1.5 GHz", Message());
            Engine.Play("call Dialog.Hide");
            // Opens the phone designer, whose part dropdowns should now list the researched SoC.
            Engine.Play("call PhoneDataCreator.OnCreateButtonClicked");
            UnityHost.Run(0.5f);
            Assert.Contains(Object.FindObjectsByType<AttrSelector>(FindObjectsInactive.Include, FindObjectsSortMode.None),
                s => s.GetComponentInChildren<TMPro.TMP_Dropdown>(true).options.Any(o => o.text.StartsWith("S2 dual-core")));
            NoErrors();
        }

        [Fact]
        public void ZeroDayResearchDoesNotBlockAndLoadingDoesNotAdvance()
        {
            var game = NewGame();
            var research = AttrResearchManager.singleton;
            // A zero-day item is added ahead of a ten-day one.
            research.AddResearchItem(Part("1 GB RAM"), 0);
            research.AddResearchItem(Part("8 MP camera"), 10);
            Assert.True(UnityHost.RunUntil(() => research.IsResearched(Part("1 GB RAM")), 5));
            // The zero-day item finishes and the next item becomes the head, so it did not stall
            // the queue.
            Assert.Equal("8 MP camera", research.onGoingResearch.attrToResearch.val);
            Engine.Play("call Dialog.Hide");
            RunDays(game, 2);
            var days = research.onGoingResearch.days;
            Assert.True(days > 0);
            // A save followed by a load must keep the head's days unchanged; loading does not add
            // progress.
            research.Save();
            research.Load();
            Assert.Equal(days, research.onGoingResearch.days);
            Assert.True(research.IsResearched(Part("1 GB RAM")));
        }

        [Fact]
        public void OwnPartIsPaidDevelopedAndSelectable()
        {
            var game = NewGame();
            Engine.Play("call AttrDevelopUI.TryShow");
            Engine.Play("pick AttrDevelopUI.dropdown 1"); // battery
            // The price is refreshed for the chosen type before the name is typed and the task is
            // created.
            Engine.Play("call AttrDevelopUI.RefreshPrice");
            Engine.Play("type AttrDevelopUI.nameInput PowerCell");
            var money = game.currentMoney;
            Engine.Play("call AttrDevelopUI.TryCreateTask");
            Assert.True(game.currentMoney < money);
            var task = TaskManager.singleton.onGoingTasks.Single();
            Assert.Equal(AttrType.Battery, task.attrDevelopData.attrTypeToDevelop);
            var scoreAtEnd = -1; // bubbles still in flight land on the task after it is done
            // The score is captured when the task is removed, so quality is compared against the
            // final score.
            TaskManager.singleton.onTaskRemoved += t => { if (t == task) scoreAtEnd = t.attrDevelopData.developScore; };
            RunDays(game, 20);
            Assert.True(task.attrDevelopData.developScore > 0, "employees add develop score");
            Assert.True(UnityHost.RunUntil(() => TaskManager.singleton.onGoingTasks.Count == 0, task.totalDays * 2));
            // Single requires exactly one developed battery.
            var part = PhoneAttrDevelopManager.singleton.developedAttrs[AttrType.Battery].Single();
            Assert.Equal("PowerCell", part.val);
            Assert.Equal(PhoneAttrDevelopManager.singleton.GetExpectedQualityByScore(AttrType.Battery, scoreAtEnd), part.quality, 3);
            // Battery time is quality mapped onto 8..20 and rounded to one decimal: quality 25
            // gives 8 + 12 × 0.25 = 11.0.
            Assert.Equal(Math.Round(Mathf.Lerp(8, 20, part.quality / 100), 1), part.batteryTime, 3); // PhoneAttrDevelopManager.json: battery 8..20
            Assert.Contains("PowerCell", Message());
            Engine.Play("call Dialog.Hide");
            Engine.Play("call PhoneDataCreator.OnCreateButtonClicked");
            UnityHost.Run(0.5f);
            Assert.Contains(Object.FindObjectsByType<AttrSelector>(FindObjectsInactive.Include, FindObjectsSortMode.None),
                s => s.GetComponentInChildren<TMPro.TMP_Dropdown>(true).options.Any(o => o.text.StartsWith("PowerCell")));
            NoErrors();
        }

        /// <summary>
        /// Inactive selectors are included; the SoC one is the first whose selected part is a
        /// SocModule.
        /// </summary>
        static AttrSelector SocSelector() => Object.FindObjectsByType<AttrSelector>(FindObjectsInactive.Include, FindObjectsSortMode.None)
            .First(s => s.GetSelectedAttr().type == AttrType.SocModule);

        [Fact]
        public void ASelectorGivenThePreviousPartChoosesItAmongTheResearchedOnes()
        {
            NewGame();
            var research = AttrResearchManager.singleton;
            // Zero days makes S3 researched after a frame or two.
            research.AddResearchItem(Part("S3 quad-core 1.8 GHz"), 0);
            Assert.True(UnityHost.RunUntil(() => research.IsResearched(Part("S3 quad-core 1.8 GHz")), 5));
            var soc = SocSelector();
            soc.Init(new List<AttrItem> { Part("S2 dual-core 1.5 GHz"), Part("S1 single-core 1 GHz"), Part("S3 quad-core 1.8 GHz") },
                "SoC", Part("S1 single-core 1 GHz")); // S2 not researched
            // The previous part passed to Init is kept, even though S3 is also researched.
            Assert.Equal("S1 single-core 1 GHz", soc.GetSelectedAttr().val);
            NoErrors();
        }

        [Fact]
        public void ASelectorWithNothingInStockOffersThePartOnceItIsResearched()
        {
            NewGame();
            var research = AttrResearchManager.singleton;
            var soc = SocSelector();
            // No previous part is given, and the only offered part is not researched yet.
            soc.Init(new List<AttrItem> { Part("S2 dual-core 1.5 GHz") }, "SoC");
            soc.Refresh();
            // With nothing available, the selector holds AttrItem.empty.
            Assert.Equal(AttrItem.empty, soc.GetSelectedAttr());
            research.AddResearchItem(Part("S2 dual-core 1.5 GHz"), 0);
            Assert.True(UnityHost.RunUntil(() => research.IsResearched(Part("S2 dual-core 1.5 GHz")), 5));
            // Refresh is needed to pick up the newly researched part.
            soc.Refresh();
            Assert.Equal("S2 dual-core 1.5 GHz", soc.GetSelectedAttr().val);
            NoErrors();
        }

        [Fact]
        public void PartsLoseQualityAndPriceWithTime()
        {
            var game = NewGame();
            var part = Part("S2 dual-core 1.5 GHz");
            // At the part's start date, the decayed values equal the base ones.
            game.currentTime = Util.ParseIntDate(part.startTime);
            Assert.Equal(part.quality, part.decayedQuality, 3);
            Assert.Equal(part.price, part.decayedPrice, 3);
            // One year later, then three years in total; quality must fall at each step.
            game.currentTime = game.currentTime.AddYears(1);
            var yearLater = part.decayedQuality;
            game.currentTime = game.currentTime.AddYears(2);
            Assert.True(yearLater < part.quality && part.decayedQuality < yearLater);
            Assert.True(part.decayedPrice < part.price);
        }

        [Fact]
        public void PartReleaseIsInTheNews()
        {
            var game = NewGame();
            var release = Util.ParseIntDate(Part("S3 quad-core 1.8 GHz").startTime);
            // The release must still be ahead so the news appears during the run, within 40.
            Assert.True(game.currentTime < release);
            Assert.True(UnityHost.RunUntil(() => game.currentTime > release, 40));
            // Single requires exactly one news entry naming the part.
            var news = NewsManager.singleton.historyNews.Single(n => n.message.Contains("S3 quad-core 1.8 GHz"));
            Assert.Equal(Util.DateToInt(release), news.date);
            Assert.Contains("S3 quad-core 1.8 GHz", NewsManager.singleton.newsText.text);
        }

        [Fact]
        public void MarketIntelRevealsATypeNeed()
        {
            var game = NewGame();
            var unknown = PhoneDataManager.singleton.unknownRequirements.Sum(u => u.Count);
            var cards = game.rougeAward;
            cards.ShowAwards();
            // Offers a single card, the GainIntel award, with -1 in the second list.
            cards.SetAwards(new List<int> { RougeLikeManager.singleton.awardItems.FindIndex(a => a.awardType == AwardItem.AwardType.GainIntel) },
                new List<int> { -1 });
            cards.GetItemUI(0).GiveAward();
            Assert.Contains("buyers want", Message());
            // Granting it reveals exactly one unknown requirement in total.
            Assert.Equal(unknown - 1, PhoneDataManager.singleton.unknownRequirements.Sum(u => u.Count));
        }
    }
}
