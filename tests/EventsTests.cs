/*
 * Starts a full new game through Engine.NewGame and the example's scripted menu, waits until a
 * mission is current, and then tests the roguelike layer on top of the running game. Tests act
 * either by calling components directly or through Engine.Play, which runs one command line and
 * then one frame. Game time moves with UnityHost.Run and RunUntil, or with RunTo, which waits
 * until the in-game date passes a given day. Exceptions logged through Debug.onLog collect in
 * s_errors. NewGame clears that list before the scene loads, and most tests end with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Beans;
using DG.Tweening;
using Office;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Reward cards, the salesman's shop, the merchant, missions, the phone goal, the awards ceremony,
    /// fan letters and achievements, in a new game started from the example's menu.</summary>
    public class EventsTests
    {
        /// <summary>
        /// Shared by all tests; NewGame clears it through the callback it passes to Engine.NewGame.
        /// </summary>
        static readonly List<string> s_errors = new List<string>();

        static GameManager NewGame()
        {
            // Removing first keeps exactly one subscription however many tests run; removing a
            // handler that is not attached does nothing.
            Debug.onLog -= OnLog;
            Debug.onLog += OnLog;
            Engine.NewGame(s_errors.Clear); // what the last test's objects log as they go is not this game's
            // Fails if no mission is current within the RunUntil limit of 5.
            Assert.True(UnityHost.RunUntil(() => MissionManager.singleton.currentMission != null, 5));
            return GameManager.singleton;
        }

        /// <summary>
        /// Only exceptions count here; logged errors are ignored.
        /// </summary>
        static void OnLog(LogType t, string s) { if (t == LogType.Exception) s_errors.Add(s); }

        /// <summary>
        /// The failure message lists every collected exception, one per line.
        /// </summary>
        static void NoErrors() => Assert.True(s_errors.Count == 0, string.Join("\n", s_errors));

        /// <summary>
        /// Index of the first template card of the type in awardItems, or -1 when there is none;
        /// SetAwards takes these indices.
        /// </summary>
        static int Card(AwardItem.AwardType type) =>
            RougeLikeManager.singleton.awardItems.FindIndex(a => a.awardType == type);

        /// <summary>Runs until the game's date has passed the given day.</summary>
        static void RunTo(GameManager game, DateTime day) =>
            Assert.True(UnityHost.RunUntil(() => game.currentTime.Date > day, 10));

        [Fact]
        public void RewardCardsShowRefreshAndApply()
        {
            var game = NewGame();
            var cards = game.rougeAward;
            // Exactly one token, so Refresh below must use it up.
            game.refreshTokens = 1;
            cards.ShowAwards();
            Assert.True(cards.gameObject.activeSelf);
            Assert.Equal(0f, game.gameSpeed); // the choice pauses the game
            Assert.Equal(3, cards.awardItems.Count);
            var first = cards.awardItems.ToList();
            // Refresh replaces all three cards; none of the first set may come back.
            cards.Refresh();
            Assert.Equal(0, game.refreshTokens);
            Assert.Equal(3, cards.awardItems.Count);
            Assert.DoesNotContain(cards.awardItems, first.Contains);

            // A saved payload of 0 is a real one: employee 0 stays employee 0.
            cards.SetAwards(new List<int> { Card(AwardItem.AwardType.GainResearch), Card(AwardItem.AwardType.AddEmployee) },
                new List<int> { -1, 0 });
            Assert.Equal(0, cards.awardItems[1].customData);
            Assert.Contains(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(EmployeeManager.singleton.GetEmpDataById(0).name),
                cards.awardItems[1].description);

            var research = game.researchCnt;
            // The first card is GainResearch, so giving it adds its extraData to researchCnt.
            cards.GetItemUI(0).GiveAward();
            Assert.Equal(research + cards.awardItems[0].extraData, game.researchCnt);
            Assert.True(cards.awardItems[0].extraData > 0);
            // Half a second lets the panel close and the game speed return.
            UnityHost.Run(0.5f);
            Assert.False(cards.gameObject.activeSelf);
            Assert.True(game.gameSpeed > 0);
            NoErrors();
        }

        [Fact]
        public void AnUpdateEmployeeCardWhoseEmployeeHasLeftIsCancelled()
        {
            NewGame();
            // A copy of the template, so Refresh sets customData on this card only; the test
            // expects an id among the hired staff.
            var card = new AwardItem(RougeLikeManager.singleton.awardItems[Card(AwardItem.AwardType.UpdateEmployee)]);
            card.Refresh();
            var staff = EmployeeManager.singleton;
            staff.FireEmployee(staff.hiredEmployees.Find(e => e.id == card.customData).employeeData);
            bool given = false, cancelled = false;
            // Once that employee is fired, only the cancel callback may run.
            card.GiveAward(() => given = true, () => cancelled = true);
            Assert.False(given);
            Assert.True(cancelled);
        }

        [Fact]
        public void ShopChargesEveryCardAndRestocks()
        {
            var game = NewGame();
            var salesman = SalesmanManager.singleton;
            var shop = salesman.awardSelectionUI;
            Assert.Equal(3, shop.awardItems.Count); // stocked at the start
            // Three known cards with no payload, so each purchase's effect can be checked.
            shop.SetAwards(new List<int>
            {
                Card(AwardItem.AwardType.GetTransferCard), Card(AwardItem.AwardType.WorkOvertime), Card(AwardItem.AwardType.GainResearch),
            }, new List<int> { -1, -1, -1 });
            long paid = 0;
            for (int i = 0; i < 3; i++)
            {
                Engine.Play("call UIManager.buttonItemPairs.5.button"); // open the shop
                Assert.True(shop.gameObject.activeInHierarchy);
                var price = shop.awardItems[i].price;
                var money = game.currentMoney;
                var prices = RougeLikeManager.singleton.priceByRarity;
                // The multiplier is read at the common price before the purchase; every rarity is
                // expected to scale by it and truncate, so with 1.1, prices 1000 and 3000 become
                // 1100 and 3300.
                var multiplier = salesman.shuffleMultiplierByPrice.Evaluate(prices[0]);
                var raised = prices.Select(p => (long)(p * multiplier)).ToArray();
                shop.GetItemUI(i).GiveAward();
                Assert.Equal(money - price, game.currentMoney);
                Assert.Equal(raised, prices); // every rarity by the one multiplier the common price gives
                // The bought card's slot is hidden until a restock.
                Assert.False(shop.GetItemUI(i).gameObject.activeSelf);
                paid += price;
            }
            Assert.True(paid > 0);
            Assert.True(RougeLikeManager.singleton.priceByRarity[0] > 50000); // each purchase raises the prices
            // GetTransferCard gives exactly one card of either kind.
            Assert.Equal(1, game.GetTransferCardCnt(TransferCardType.Common) + game.GetTransferCardCnt(TransferCardType.Special));
            // The WorkOvertime card must leave a boost running.
            Assert.True(EmployeeManager.singleton.overtimeBoost > 0);

            game.refreshTokens = 1;
            // The shuffle spends the token and shows all three slots again.
            salesman.BuyShuffle();
            Assert.Equal(0, game.refreshTokens);
            Assert.All(Enumerable.Range(0, 3), i => Assert.True(shop.GetItemUI(i).gameObject.activeSelf));
            NoErrors();
        }

        [Fact]
        public void TheBuyPopoutPricesTheSliderCountForTheItemItShows()
        {
            NewGame();
            var popout = BuyItemPopout.singleton;
            // Price 1000 with the slider at 3 gives a fee of 3000.
            popout.Show(new AttrItem { price = 1000 });
            popout.slider.value = 3;
            Assert.Equal(Util.Loc("spendCurrency", 3000f), popout.fee.text);
            popout.Show(new AttrItem { price = 2000 }); // another item, the slider still at 3
            Assert.Equal(Util.Loc("spendCurrency", 6000f), popout.fee.text);
        }

        [Fact]
        public void MerchantChargesThePriceShown()
        {
            var game = NewGame();
            var merchant = MerchantManager.singleton;
            // The offers are narrowed to one merchant that sells only GainResearch, so the shown
            // card is known.
            var offer = merchant.allMerchants.First(m => m.sellingAwards.Any(a => a.awardType == AwardItem.AwardType.GainResearch));
            offer.sellingAwards = offer.sellingAwards.Where(a => a.awardType == AwardItem.AwardType.GainResearch).ToList();
            merchant.allMerchants = new[] { offer };
            var (money, research) = (game.currentMoney, game.researchCnt);
            merchant.ShowMerchant();
            // The card price times the multiplier, truncated to long; 20000 at 1.5 gives 30000.
            var price = (long)(offer.sellingAwards[0].price * merchant.priceMultiplier);
            Assert.True(Dialog.singleton.isShowing);
            Assert.Equal(Util.Loc("purchaseFunding", price), Dialog.singleton.btnTxt.text);
            // Closing the dialog is expected to complete the purchase: the money goes out and the
            // research comes in.
            Engine.Play("call Dialog.Hide");
            Assert.Equal(money - price, game.currentMoney);
            Assert.Equal(research + offer.sellingAwards[0].extraData, game.researchCnt);
            NoErrors();
        }

        [Fact]
        public void MissionProgressRewardNextAndRestore()
        {
            var game = NewGame();
            var missions = MissionManager.singleton;
            if (!(missions.currentMission is Missions.EarnMoneyMission))
            {
                // the next mission drawn is the money one (index 3)
                int seed = 0;
                // Finds the smallest seed whose first Range(0, 7) draw (0 to 6) is 3, then reseeds
                // so that RefreshMission sees the same draw.
                do UnityEngine.Random.InitState(++seed); while (UnityEngine.Random.Range(0, 7) != 3);
                UnityEngine.Random.InitState(seed);
                missions.RefreshMission();
            }
            var mission = missions.currentMission;
            // The difficulty before the current mission's addition.
            int difficulty = missions.currentDifficulty - missions.difficultyAddition;
            // Difficulty 2, for example, gives 10000 + 4 * 30000 = 130000.
            Assert.Equal(10000 + difficulty * difficulty * 30000, mission.targetAmount);
            // Adding the full target guarantees the mission counts as finished.
            game.currentMoney += mission.targetAmount;
            Assert.True(mission.isFinished);

            Engine.Play("call UIManager.buttonItemPairs.4.button"); // the mission panel
            Engine.Play("call MissionUI.OnGetAwardClicked");
            Assert.True(game.rougeAward.gameObject.activeSelf);
            Assert.Equal(3, game.rougeAward.awardItems.Count);
            // Claiming the award raises the difficulty by one more difficultyAddition.
            Assert.Equal(difficulty + 2 * missions.difficultyAddition, missions.currentDifficulty);

            var next = missions.currentMission;
            var target = next.targetAmount;
            next.currentAmount = 1;
            missions.Save();
            // Overwritten so the check can tell whether Load restores the saved state.
            missions.currentDifficulty = 99;
            missions.Load();
            Assert.Same(next, missions.currentMission);
            Assert.Equal(target, missions.currentMission.targetAmount);
            Assert.Equal(1, missions.currentMission.currentAmount);
            NoErrors();
        }

        [Fact]
        public void TheAwardButtonsShakeEndsWithItsTweens()
        {
            var game = NewGame();
            var mission = MissionManager.singleton.currentMission;
            Engine.Play("call UIManager.buttonItemPairs.4.button", "call UIManager.buttonItemPairs.4.button"); // the mission panel, opened and closed
            var button = Object.FindObjectOfType<MissionUI>(true).getAwardButton.transform;
            foreach (var finished in new[] { true, false, true }) // finished, fallen back, finished again on later days
            {
                // A finished mission sets the amount to the target; a fallen-back one sets it to
                // 0.
                mission.currentAmount = finished ? mission.targetAmount : 0;
                // Running past today's date makes the daily check see the change.
                RunTo(game, game.currentTime.Date);
                UnityHost.Run(0.3f);
                // The award button is visible, with scale above 0, only while the mission is
                // finished.
                Assert.Equal(finished, button.localScale.x > 0);
            }
            UnityHost.Run(4); // the shake begins 3 s after the change
            button.DOKill(); // what the next change does first
            var angles = button.localEulerAngles;
            UnityHost.Run(1);
            // Once the tweens are killed, the rotation stays still, so no tween is left turning
            // the button.
            Assert.Equal(angles, button.localEulerAngles);
            NoErrors();
        }

        [Fact]
        public void PhoneGoalAppearsComparesAndRewards()
        {
            var game = NewGame();
            var goals = PhoneGoalManager.singleton;
            // Setting the date and running past it brings up the goal.
            game.currentTime = new DateTime(2013, 4, 14);
            RunTo(game, new DateTime(2013, 4, 14));
            Assert.True(goals.goal.activeSelf);

            // The designer's similarity stars: a design matched to the template with its sliders and colour pickers earns every star.
            var template = goals.randomPhoneGenerator.phoneData.phoneAppearanceParam;
            // Invariant formatting writes decimals with a point whatever the machine's culture.
            Engine.Play("call PhoneDataCreator.OnCreateButtonClicked", FormattableString.Invariant($"pick PhoneParamController.widthSlider.slider {template.width}"),
                FormattableString.Invariant($"pick PhoneParamController.heightSlider.slider {template.height}"),
                FormattableString.Invariant($"pick PhoneParamController.frontRoundnessSlider.slider {template.frontRoundness}"),
                FormattableString.Invariant($"pick PhoneParamController.sideRoundnessSlider.slider {template.sideRoundness}"));
            foreach (var (previewer, part) in new[] { (1, 1), (2, 2), (3, 8) }) // the back, side and front previewers
            {
                var c = template.phoneColorParams[part];
                // ToHtmlStringRGB gives six hex digits and drops alpha.
                Engine.Play($"call MaterialPreviewer.{previewer}.Show", $"pick MaterialCustomizer.colorPicker #{ColorUtility.ToHtmlStringRGB(c.color)}",
                    FormattableString.Invariant($"pick MaterialCustomizer.smoothness {c.smoothness}"));
                // The texture is picked only when the part has one, which is a textureId above 0.
                if (c.textureId > 0) Engine.Play("call MaterialCustomizer.OnChangeTextureClicked", $"call ChooseTextureDialog.grid.{c.textureId}");
            }
            UnityHost.Run(0.3f);
            var calc = PhoneSimilarityCalculator.singleton;
            // The message shows both scores when the check fails.
            Assert.True(calc.shapeSim > 0.95f && calc.colorSim > 0.95f, $"{calc.shapeSim} {calc.colorSim}");
            Assert.True(calc.isPremium);

            Engine.Play("call PhoneSimilarityCalculator.awardButton"); // claimed with the goal's award button
            UnityHost.Run(5);
            // The dialog must name the reward date.
            Assert.Contains(new DateTime(2013, 8, 15).ToShortDateString(), Dialog.singleton.msgTxt.text);
            Engine.Play("call Dialog.Hide");
            Assert.True(goals.gotAward);
            Assert.False(goals.goal.activeSelf);
            Assert.False(calc.awardButton.gameObject.activeInHierarchy); // hidden with the goal: no second claim
            Assert.True(game.rougeAward.gameObject.activeSelf);
            Assert.Equal(3, game.rougeAward.awardItems.Count);
            NoErrors();
        }

        [Fact]
        public void AwardsCeremonyGivesTheWinnersRewards()
        {
            var game = NewGame();
            game.currentMoney = 100_000_000_000; // the richest company: best company (award 4)
            game.currentTime = new DateTime(2014, 2, 1);
            RunTo(game, new DateTime(2014, 2, 1));
            Assert.True(Dialog.singleton.isShowing);
            var (fans, research) = (game.fanCnt, game.researchCnt);
            Engine.Play("call Dialog.Hide");
            var conf = ConferenceManager.singleton;
            // State 0 is the ceremony's first state.
            Assert.True(UnityHost.RunUntil(() => conf.currentState == 0, 3));
            // Sixteen clicks 0.1 s apart step through the ceremony; at state 10 the named company
            // must be ours.
            for (int i = 0; i < 16; i++)
            {
                UnityHost.PressMouse(0);
                UnityHost.Run(0.1f);
                if (conf.currentState != 10) continue; // best company: ours
                Assert.Equal(game.companyName, conf.phoneName.text);
                // The full text is forced out so that the check does not depend on the typing
                // effect.
                conf.hostSpeechText.ForceComplete();
                Assert.Contains(game.companyName, conf.hostSpeechText.text);
            }
            Assert.True(conf.resultDialog.activeSelf);
            // These clicks check that the reward is given only once.
            for (int i = 0; i < 4; i++) // more clicks while the result shows give nothing more
            {
                UnityHost.PressMouse(0);
                UnityHost.Run(0.1f);
            }
            // Index 4 is the best-company award.
            Assert.Equal(fans + conf.fanAwards[4], game.fanCnt);
            Assert.Equal(research + conf.researchAward[4], game.researchCnt);
            Assert.Equal(5000000, conf.fanAwards[4]);
            Engine.Play("call ConferenceManager.resultDialog.transform.0.Button"); // its button ends the ceremony
            Assert.False(conf.gameObject.activeSelf);
            Assert.True(game.gameSpeed > 0 && conf.gameCanvas.activeSelf); // the game resumes, its canvas back
            NoErrors();
        }

        [Fact]
        public void FanLetterTenDaysAfterLaunchAddsFans()
        {
            var game = NewGame();
            // Published nine days ago with nine days of sales, so the next day is the tenth.
            var phone = new PhoneData
            {
                phoneName = "Tester", phoneType = PhoneType.ElderlyPhone, rateScoreSum = 300, batteryTime = 2,
                publishTime = game.currentTime.Date.AddDays(-9),
                allAttrs = new[] { new AttrItem { type = AttrType.Keyboard, val = ".key9" }, new AttrItem { type = AttrType.Speaker, val = ".std" } },
            };
            PhoneGalleryManager.singleton.phoneParams.Add(phone);
            // Eleven discount entries of 1000 units each.
            SellCountCalculator.singleton.sellingProducts.Add(new SellingProduct { phoneData = phone, soldDays = 9, currentSoldCnt = 10, totalSellCntByDiscount = Enumerable.Repeat(1000L, 11).ToArray() });
            RunTo(game, game.currentTime.Date);
            Assert.True(FansLetter.singleton.gameObject.activeSelf);
            Assert.Contains("Tester", FansLetter.singleton.letterText.text);
            var fans = game.fanCnt;
            Engine.Play("call FansLetter.Close");
            Assert.True(Dialog.singleton.isShowing);
            // Fans are added only when the dialog closes, not when the letter closes.
            Assert.Equal(fans, game.fanCnt);
            Engine.Play("call Dialog.Hide");
            Assert.Equal(fans + Object.FindObjectOfType<FansLetterManager>().fanAdd, game.fanCnt);
            NoErrors();
        }

        [Fact]
        public void AchievementThresholdsPassWithoutSteam()
        {
            var game = NewGame();
            Assert.False(Steamworks.SteamClient.IsValid);
            // Without a Steam client every achievement reads as unlocked, so crossing a threshold
            // triggers nothing.
            Assert.True(Util.IsUnlocked(new Steamworks.Data.Achievement("EARN_10M"))); // nothing is triggered without Steam
            game.currentMoney = 2_000_000_000;
            // Two days with large money must pass without exceptions.
            RunTo(game, game.currentTime.Date.AddDays(2));
            NoErrors();
        }

        [Fact]
        public void RarityChancesFollowTheYear()
        {
            var game = NewGame();
            var rogue = RougeLikeManager.singleton;
            // The chance arrays are copied, so any change made by SelectAwards is caught below.
            var before = rogue.rarityChanceByYears.Select(y => y.chances.ToArray()).ToList();
            double CommonShare(int year)
            {
                // Years are counted from the game's start.
                game.currentTime = game.startTime.AddYears(year);
                var list = new List<AwardItem>();
                int common = 0, all = 0;
                // Counts common cards over 300 selections and returns their share of all cards
                // drawn.
                for (int i = 0; i < 300; i++)
                {
                    Thread.Sleep(1); // SelectAwards seeds with the clock's milliseconds
                    rogue.SelectAwards(ref list);
                    common += list.Count(a => a.rarity == AwardItem.Rarity.Common);
                    all += list.Count;
                }
                return (double)common / all;
            }
            var first = CommonShare(0);
            var third = CommonShare(5); // past the table: its last year
            Assert.InRange(first, 0.6, 0.8);   // 0.7 in the first year
            Assert.InRange(third, 0.4, 0.6);   // 0.5 from the third year on
            Assert.Equal(before, rogue.rarityChanceByYears.Select(y => y.chances.ToArray()).ToList()); // the table is left as it was
        }

        [Fact]
        public void MissionTargetsGrowWithDifficulty()
        {
            var game = NewGame();
            long Target(Mission m, int d) { m.StartMission(d); return m.targetAmount; }
            // Difficulty 3 gives 10000 + 9 * 30000 = 280000.
            Assert.Equal(10000 + 9 * 30000, Target(new Missions.EarnMoneyMission(), 3));
            // Difficulty 4 gives 100 + 16 * 100 = 1700.
            Assert.Equal(100 + 16 * 100, Target(new Missions.SalesMission(), 4));
            // Difficulty 2 adds 500 + 4 * 500 = 2500 to the current fans.
            Assert.Equal(game.fanCnt + 500 + 4 * 500, Target(new Missions.GetFansMission(), 2));
            // The difficulty does not matter here: the target is two more than the current staff.
            Assert.Equal(EmployeeManager.singleton.hiredEmployees.Count + 2, Target(new Missions.EmpCntMission(), 20));
        }

        [Fact]
        public void CeremonyRewardsLineUpWithTheAwardOrder()
        {
            Engine.Fresh();
            // Only the component is built, with no new game behind it.
            var conf = Example.SceneBuilder.Add<ConferenceManager>();
            // Titles, fan awards and research awards must have the same length, so that one index
            // selects one award.
            Assert.Equal(conf.titles.Length, conf.fanAwards.Length);
            Assert.Equal(conf.titles.Length, conf.researchAward.Length);
            // index 5 is the worst phone (the smallest prize), index 6 the phone of the year (the largest)
            Assert.Equal(Assets.SimpleLocalization.Scripts.LocalizationManager.Localize("worstPhone"), conf.titles[5]);
            Assert.Equal(conf.fanAwards.Min(), conf.fanAwards[5]);
            Assert.Equal(conf.researchAward.Min(), conf.researchAward[5]);
            Assert.Equal(conf.fanAwards.Max(), conf.fanAwards[6]);
            Assert.Equal(conf.researchAward.Max(), conf.researchAward[6]);
        }
    }
}
