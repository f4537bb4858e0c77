/*
 * Plays the game scene through Engine.Play command lines and UnityHost frame stepping, then
 * asserts on the rival companies, the ranking panel, stock trades, loans and investors, the
 * finance panel, monthly costs and the news ticker. EnterGame is the shared way in: it waits until
 * the game scene, the GameManager, the rival list and the hired staff all exist. RunUntilDate then
 * moves the clock forward day by day, and each test reads the managers' singletons directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>The market: rivals, ranking, stocks, products, loans, the finance panel, running costs and news.</summary>
    public class MarketTests
    {
        /// <summary>From the menu into the game scene (a new game in slot 1, or the saved one), until the rivals are set up.</summary>
        static void EnterGame(params string[] lines)
        {
            // Runs the given command lines first, then waits, with a limit of 5, until scene index
            // 1 is active, a GameManager exists, Pear is in the rival list and at least one
            // employee is hired. A further 0.2 of run time follows before returning.
            Engine.Play(lines);
            Assert.True(UnityHost.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1 && GameManager.singleton
                && OtherCompanyManager.singleton.GetCompanyByName("Pear") != null && EmployeeManager.singleton.hiredEmployees.Count > 0, 5));
            UnityHost.Run(0.2f);
        }

        static void NewGame()
        {
            // Engine.NewGame prepares the commands itself, so EnterGame is called with no lines of
            // its own.
            Engine.NewGame();
            EnterGame();
        }

        static GameManager Game => GameManager.singleton;
        /// <summary>
        /// Returns null for a name that is not in the list, for example Oneplum's lookup before it
        /// is set up.
        /// </summary>
        static CompanyInfo Company(string name) => OtherCompanyManager.singleton.GetCompanyByName(name);
        /// <summary>
        /// True once the game date reaches the given day. False if the limit of 200 runs out first,
        /// which is why callers wrap it in Assert.True.
        /// </summary>
        static bool RunUntilDate(DateTime day) => UnityHost.RunUntil(() => Game.currentTime >= day, 200);
        /// <summary>
        /// Presses a top-bar button by its position in buttonItemPairs; the callers use 3 for the
        /// ranking and 0 for finance.
        /// </summary>
        static void OpenTopBar(int index) => UI.UIManager.singleton.buttonItemPairs[index].button.onClick.Invoke();

        [Fact]
        public void RivalsReleaseOnTheirDatesWithNewsAndRebuildTheirCurvesOnLoad()
        {
            NewGame();
            var list = OtherCompanyManager.singleton.companyInfoList;
            // The player's own company is the last entry, so rivals come first and keep their list
            // indices across a load.
            Assert.True(list.Last().isSelf);
            Assert.Equal("Phonetastic", list.Last().name);
            foreach (var rival in list.Where(c => !c.isSelf))
                Assert.Equal(rival.phoneSellInfos.Select(p => p.publishTime).OrderBy(t => t), rival.phoneSellInfos.Select(p => p.publishTime));
            // Sunsong's two future series come out in turn, each on its own date.
            Assert.Equal(new[] { "Universe S25", "Universe Note 15", "Universe S26" }, list[1].phoneSellInfos.Skip(3).Take(3).Select(p => p.phoneName));

            // The player's new product is appended to the last entry.
            var added = SellCountCalculator.singleton.onSellingProductAdded.GetInvocationList().Single(d => d.Target is OtherCompanyManager);
            // Calls OtherCompanyManager's own handler on the selling-product event directly with a
            // made-up phone. Single also asserts that exactly one such handler is subscribed.
            added.DynamicInvoke(new SellingProduct { phoneData = new PhoneData { phoneName = "First", price = 399, publishTime = Game.currentTime } });
            Assert.Equal("First", list.Last().phoneSellInfos.Last().phoneName);

            // Pear Phone 5 (10 March), Lumio 1020 (22 March), Oneplum's curve turns positive in March.
            Assert.True(RunUntilDate(new DateTime(2013, 3, 23)));
            var news = NewsManager.singleton.historyNews;
            // News dates are whole numbers in year, month, day order, so 10 March 2013 reads
            // 20130310.
            var pear5 = news.Single(n => n.message == "Pear launches the Pear Phone 5 at 699.");
            Assert.Equal(20130310, pear5.date);
            Assert.Contains(news, n => n.message == "Nokio launches the Lumio 1020 at 499." && n.date == 20130322);
            Assert.DoesNotContain(news, n => n.message.Contains("Pear Phone 4S")); // released before the start
            Assert.Contains(news, n => n.message == "A new company enters the market: Oneplum.");
            Assert.True(Company("Oneplum").isEstablished);
            // A rival's money is its moneyCurve sampled at the current point of the game's
            // timeline.
            Assert.Equal(Company("Pear").moneyCurve.Evaluate(Game.GetTimeRatio()), Company("Pear").currentMoney);

            // Future curve steps are saved and rebuilt the same on load.
            var keys = list.Where(c => !c.isSelf).Select(c => c.moneyCurve.keys.Select(k => (k.time, k.value)).ToList()).ToList();
            Assert.True(keys[0].Count > 4); // steps after time 1 were added
            Engine.Play("call SaveManager.SaveAndQuit");
            UnityHost.Run(1);
            // Save and quit goes back to the menu, and starting slot item 0 again continues the
            // saved game instead of setting up a new one.
            EnterGame("call SaveSlotUIItem.0.StartGame");
            var loaded = OtherCompanyManager.singleton.companyInfoList;
            for (int i = 0; i < keys.Count; i++)
                Assert.Equal(keys[i], loaded[i].moneyCurve.keys.Select(k => (k.time, k.value)).ToList());
        }

        [Fact]
        public void ThePlayersPhonesOnSaleStayInItsProductsAfterContinue()
        {
            NewGame();
            PhoneTests.OnSale(399);
            Engine.Play("call SaveManager.SaveAndQuit");
            UnityHost.Run(1);
            EnterGame("call SaveSlotUIItem.0.StartGame");
            // After continuing, the player's entry holds exactly one sold phone, the one put on
            // sale before saving.
            Assert.Equal("Senior One", OtherCompanyManager.singleton.companyInfoList.Last().phoneSellInfos.Single().phoneName);
        }

        [Fact]
        public void RankingListsEstablishedCompaniesByValueWithTheirButtons()
        {
            NewGame();
            OpenTopBar(3); // rankBtn
            // Only active rows count, since the list can hold hidden items. Oneplum is absent
            // because it is not established at the start.
            var rows = CompanyRankUI.singleton.itemUis.Where(r => r.gameObject.activeSelf).ToList();
            Assert.Equal(new[] { "Pear", "Sunsong", "Phonetastic", "Nokio" }, rows.Select(r => r.companyNameText.text));
            Assert.Equal("1", rows[0].rankText.text);
            // Shown value is currentMoney × 1,000,000 with thousand separators; the player's 8
            // becomes "8,000,000".
            Assert.Equal($"<sprite=0>{(long)(Company("Pear").currentMoney * 1000000):n0}", rows[0].moneyText.text);
            Assert.Equal("<sprite=0>8,000,000", rows[2].moneyText.text);
            // The player's own row hides both its buy and its poach buttons.
            Assert.False(rows[2].buy.gameObject.activeSelf || rows[2].poach.gameObject.activeSelf);
            // No Pear shares are held yet, so buy is enabled and sell is not.
            Assert.True(rows[0].buy.interactable && rows[0].trend.gameObject.activeSelf && !rows[0].sell.interactable);

            rows[1].ShowPoach(); // three of Sunsong's staff, fees from its value
            var poach = CompanyRankUI.singleton.poachUI;
            Assert.Equal(3, poach.budgetDropdown.options.Count);
            // Each poach budget option is its fraction of Sunsong's value × 1,000,000, written in
            // the same money format.
            Assert.Equal($"<sprite=0>{(long)(poach.budgets[0] * Company("Sunsong").currentMoney * 1000000):n0}", poach.budgetDropdown.options[0].text);
        }

        [Fact]
        public void BuyingAllOfACompanyGivesItsPartDiscountAndSellingReturnsMoney()
        {
            NewGame();
            OpenTopBar(3);
            var nokio = Company("Nokio");
            var row = CompanyRankUI.singleton.itemUis.First(r => r.companyNameText.text == "Nokio");
            row.ShowBuy();
            var buy = CompanyRankUI.singleton.buyStockUI;
            // A slider value of 100 buys the whole company.
            buy.slider.value = 100;
            var money = Game.currentMoney;
            var ledger = StatisticsManager.singleton.ledger.Count;
            buy.Buy();
            Dialog.singleton.Hide(); // trade in
            // The stock price: share × company value × moneyMulti, plus the 0.1 % fee.
            long cost = (long)(nokio.currentMoney * 1000000);
            // Cost and fee are truncated to whole numbers separately. For a value of 5, the cost
            // is 5,000,000, the fee is 5,000, and 5,005,000 is taken.
            Assert.Equal(money - cost - (long)(cost * 0.001f), Game.currentMoney);
            // The ledger's stockTrade entry holds only the price, without the fee.
            Assert.Equal(-cost, StatisticsManager.singleton.ledger.Skip(ledger).Single(l => l.reason == "stockTrade").amount);
            Assert.Equal(100, StockManager.singleton.GetBoughtPercent(nokio));
            Assert.Equal("Acquisition bonus", Dialog.singleton.titleTxt.text);
            Dialog.singleton.Hide();
            // Owning all of Nokio gives a 30 % battery discount, while other part types such as
            // SocModule stay at 0.
            Assert.Equal(0.3f, BuyStockAwardManager.singleton.attrDiscounts[(int)AttrType.Battery]);
            Assert.Equal(0f, BuyStockAwardManager.singleton.attrDiscounts[(int)AttrType.SocModule]);
            // The designer's battery part now shows its price less 30 %.
            UnityEngine.Object.FindObjectOfType<PhoneDataCreator>(true).gameObject.SetActive(true);
            UnityHost.Frame();
            var battery = UnityEngine.Object.FindObjectsByType<AttrSelector>(FindObjectsSortMode.None)
                .First(a => a.GetSelectedAttr().type == AttrType.Battery && !string.IsNullOrEmpty(a.GetSelectedAttr().val));
            var part = battery.GetSelectedAttr();
            Assert.Equal(0.3f, part.discount);
            var dropdown = battery.GetComponentInChildren<TMPro.TMP_Dropdown>(true);
            // The dropdown shows the decayed price less the discount, rounded to a whole number.
            Assert.Contains($"<sprite=0>{part.decayedPrice * (1 - 0.3f):0}", dropdown.options[dropdown.value].text);
            UnityEngine.Object.FindObjectOfType<PhoneDataCreator>().gameObject.SetActive(false);

            UnityHost.Run(0.5f);
            // The row is looked up again after the run, before its text and buttons are checked.
            row = CompanyRankUI.singleton.itemUis.First(r => r.companyNameText.text == "Nokio");
            Assert.Contains("100%", row.moneyText.text);
            Assert.True(row.sell.interactable && !row.buy.interactable);
            row.ShowSell();
            var sell = CompanyRankUI.singleton.sellStockUI;
            sell.slider.value = 40;
            money = Game.currentMoney;
            sell.Sell();
            Dialog.singleton.Hide();
            // Selling 40 of the 100 % held returns 40 % of the value, less the same 0.1 % fee.
            long back = (long)(0.4f * nokio.currentMoney * 1000000);
            Assert.Equal(money + back - (long)(back * 0.001f), Game.currentMoney);
            Assert.Equal(60, StockManager.singleton.GetBoughtPercent(nokio));
            SaveManager.singleton.Save();
            // The saved stockData is keyed by company name and keeps the remaining 60 %.
            Assert.Equal(60, DataSerializer.Load("stockData", new Dictionary<string, StockManager.StockData>())["Nokio"].percentage);
            var held = StockManager.singleton.stockData["Nokio"].cost;
            CompanyRankUI.singleton.itemUis.First(r => r.companyNameText.text == "Nokio").ShowSell();
            sell.slider.value = 30;
            sell.Sell();
            Dialog.singleton.Hide();
            // The slider is in percent of the company, so 30 of the 60 held is half. A cost of
            // 6,000,000 would drop to 3,000,000.
            Assert.Equal(held - held * 30 / 60, StockManager.singleton.stockData["Nokio"].cost); // half the shares sold: half the cost left

            // The trend chart ends on the value the ranking shows.
            var pear = CompanyRankUI.singleton.itemUis.First(r => r.companyNameText.text == "Pear");
            pear.ShowTrend();
            // valueDic[19] is compared with the ranking's money text in the same format.
            Assert.Equal(pear.moneyText.text, $"<sprite=0>{CompanyRankUI.singleton.trendUI.valueDic[19]:n0}");
        }

        [Fact]
        public void CompanyProductsListOnlyReleasedPhones()
        {
            NewGame();
            Assert.True(RunUntilDate(new DateTime(2013, 3, 11)));
            OpenTopBar(3);
            CompanyRankUI.singleton.itemUis.First(r => r.companyNameText.text == "Pear").ShowProduct();
            var ui = CompanyRankUI.singleton.productUI;
            // Child 0 of each active item holds the phone name and child 1 its release date in
            // year/month/day form. Pear's later phones are not listed yet on 11 March 2013.
            var shown = ui.container.Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text + " " + t.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text).ToList();
            Assert.Equal(new[] { "Pear Phone 4S 2012/10/14", "Pear Phone 5 2013/03/10" }, shown);
        }

        [Fact]
        public void LoanCardsPayOutAndAreRepaidWithInterestOnTheirDueDay()
        {
            NewGame();
            var card = RougeLikeManager.singleton.awardItems.First(a => a.awardType == AwardItem.AwardType.GetLoan);
            var loans = LoanManager.singleton.loans;
            var start = Game.currentMoney;
            for (int i = 0; i < 2; i++) // two loans due the same day
            {
                var award = new AwardItem(card);
                award.Refresh();
                // Refresh sets the card's amount to 2,000,000.
                Assert.Equal(2000000, award.customData);
                // Giving the award pays out the money and records a loan.
                award.GiveAward(null, null);
            }
            Assert.Equal(start + 4000000, Game.currentMoney);
            Assert.Equal(2, loans.Count);
            // Each loan is owed with 10 % on top, 2,200,000, and is due six months from the day it
            // was taken.
            Assert.All(loans, l => Assert.Equal(2200000, l.amount));
            Assert.All(loans, l => Assert.Equal(Game.currentTime.AddMonths(6), l.dueDay));
            var due = loans[0].dueDay;

            // A reminder two months before, when the money would not cover it.
            Game.currentTime = due.AddMonths(-2).AddDays(-1);
            Game.currentMoney = 100000;
            Assert.True(RunUntilDate(due.AddMonths(-2)));
            Assert.Equal("Loan reminder", Dialog.singleton.titleTxt.text);
            Dialog.singleton.Hide();

            Game.currentTime = due.AddDays(-1);
            // 10,000,000 covers both loans' 4,400,000. On the due day each loan is repaid and
            // removed, and each is booked as a -2,200,000 loan entry.
            Game.currentMoney = 10000000;
            Assert.True(RunUntilDate(due));
            UnityHost.Frame();
            Assert.Empty(loans);
            Assert.Equal(2, StatisticsManager.singleton.ledger.Count(l => l.reason == "loan" && l.amount == -2200000));

            // An investor takes its share of later income.
            LoanManager.singleton.GetInvested(1000000, 0.05f);
            var money = Game.currentMoney;
            Game.AddMoney(1000);
            // With a 5 % investor, adding 1000 books only 950.
            Assert.Equal(money + 950, Game.currentMoney);
        }

        [Fact]
        public void FinancePanelShowsLoansInvestmentsLedgerAndCharts()
        {
            NewGame();
            // A 1,000,000 loan at 1.1 is shown as 1,100,000 owed.
            LoanManager.singleton.AddLoan(1000000, Game.currentTime.AddMonths(6), 1.1f);
            LoanManager.singleton.GetInvested(2000000, 0.05f);
            Assert.True(RunUntilDate(new DateTime(2013, 4, 2)));
            OpenTopBar(0); // financeBtn
            var ui = UnityEngine.Object.FindObjectOfType<FinanceUI>();
            Assert.Contains("1,100,000", ui.loanText.text);
            Assert.Contains("5% of the company for 2,000,000", ui.investmentText.text);
            Assert.Contains("Region: Europe", ui.infos.text);
            Assert.Equal("Ledger 2013", ui.ledgerTitle.text);
            Assert.Contains("Office rent", ui.ledger.text);
            // The year's income of 3,000,000 matches the loan's 1,000,000 plus the investment's
            // 2,000,000.
            Assert.Equal("Income: 3,000,000", ui.ledgerIncome.text);

            var chart = ui.GetComponentInChildren<FinanceChart>();
            var line = chart.lineChart.GetSerie(0).data;
            // moneyPerMonth is keyed by year and month as one number, 201304 for April 2013, and
            // the line chart ends on that month.
            Assert.Equal(StatisticsManager.singleton.moneyPerMonth[201304], line.Last().value);
            Assert.Equal(EmployeeManager.singleton.hiredEmployees.Count, chart.pieChart.GetSerie(0).data.Sum(d => d.value));
            Assert.Equal(8, chart.barChart.GetSerie(0).dataCount);
            // The phone type shares add up to 1, checked to three decimal places.
            Assert.Equal(1, chart.phoneTypeRatioChart.GetSerie(0).data.Sum(d => d.value), 3);
        }

        [Fact]
        public void RentAndSalariesArePaidOnTheFirstWithTheYearlyDialogOnFirstJanuary()
        {
            NewGame();
            Game.currentTime = new DateTime(2013, 12, 31);
            // One frame at the new date is run before the money is read, so the year-end payment
            // is measured from here.
            UnityHost.Frame();
            var money = Game.currentMoney;
            Assert.True(RunUntilDate(new DateTime(2014, 1, 1)));
            UnityHost.Frame();
            // The month's rent of the unlocked office for game year 5 plus every hired salary.
            long rent = RentManager.singleton.rentControllers.Where(r => r && r.isActiveAndEnabled && r.officeUnlocker.unlocked)
                .Sum(r => r.rentPerMonth[5]);
            long salaries = EmployeeManager.singleton.hiredEmployees.Sum(e => (long)e.employeeData.salary);
            Assert.Equal(45000, rent);
            Assert.True(salaries > 0);
            Assert.Equal(money - rent - salaries, Game.currentMoney);
            // Rent is booked under officeRent2 and salaries under salary, each as one negative
            // entry.
            Assert.Contains(StatisticsManager.singleton.ledger, l => l.reason == "officeRent2" && l.amount == -rent);
            Assert.Contains(StatisticsManager.singleton.ledger, l => l.reason == "salary" && l.amount == -salaries);
            Assert.True(Dialog.singleton.isShowing);
            // On 1 January the yearly dialog is open and names the new year.
            Assert.Contains("2014", Dialog.singleton.msgTxt.text);
        }

        [Fact]
        public void ScriptedNewsScrollInTheTickerAndAreKeptByYear()
        {
            NewGame();
            Assert.True(RunUntilDate(new DateTime(2013, 3, 12)));
            Assert.True(UnityHost.RunUntil(() => NewsManager.singleton.newsText.text.Contains("Mobile web traffic doubles in a year."), 30));
            var x = NewsManager.singleton.newsText.rectTransform.anchoredPosition.x;
            UnityHost.Run(0.2f);
            // The ticker text moves left as time runs.
            Assert.True(NewsManager.singleton.newsText.rectTransform.anchoredPosition.x < x); // it scrolls

            Game.currentTime = new DateTime(2014, 1, 4);
            // The date jumps into 2014, and running to 5 January brings out that year's scripted
            // news.
            Assert.True(RunUntilDate(new DateTime(2014, 1, 5))); // the 2014 scripted news comes out
            NewsManager.singleton.Show("Fresh news");
            var history = UnityEngine.Object.FindObjectOfType<HistoryNewsUI>(true);
            history.Show(); // the news button
            string[] Shown() => history.container.Cast<Transform>().Where(t => t.gameObject.activeSelf)
                .Select(t => t.GetComponent<HistoryNewsUIItem>().msg.text).ToArray();
            // The history opens on the current year and lists its items in order: the scripted
            // news, then the one just shown.
            Assert.Equal(new[] { "Buyers turn to phones with big screens.", "Fresh news" }, Shown());
            // Steps the history back one year, to 2013, where the earlier scripted news and Pear's
            // launch are kept.
            history.AddLedgerYear(-1);
            Assert.Contains("Mobile web traffic doubles in a year.", Shown());
            Assert.Contains("Pear launches the Pear Phone 5 at 699.", Shown());
        }
    }
}
