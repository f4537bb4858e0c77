/*
 * Tests employees' work, desk boosts, chemistry between neighbours, and the staff panels, each in
 * a fresh game. NewGame, Prefab, DeskAt and MouseAt come in through the static import of
 * OfficeTests. StartTask puts a phone in development so employees have work, and WorkOnce forces
 * one finished piece of work in a single frame. Contribution amounts are observed through
 * onEmployeeContribute and checked against the phone's three scores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Office;
using UI;
using UnityEngine;
using Xunit;
using static Tests.OfficeTests;

namespace Tests
{
    /// <summary>Employees at work and the staff panels, in a new game started from the menu.</summary>
    public class StaffTests
    {
        /// <summary>
        /// Indexes hiredEmployees in list order.
        /// </summary>
        static Employee Emp(int i) => EmployeeManager.singleton.hiredEmployees[i];

        /// <summary>A phone in development that every employee works on.</summary>
        static PhoneData StartTask()
        {
            // The phone is returned so tests can read the scores that work adds to it.
            var phone = new PhoneData();
            TaskManager.singleton.onGoingTasks.Add(new TaskData(phone, 30));
            return phone;
        }

        /// <summary>One finished piece of work for employee e, as Update does when its work ratio passes 1.</summary>
        static void WorkOnce(Employee e)
        {
            // Just below 1, so a single frame pushes the ratio past 1 and finishes exactly one
            // piece.
            e.currentWorkRatio = 0.9999f;
            UnityHost.Frame();
        }

        [Fact]
        public void ContributionsFlyToTheTaskAndAClickedBubbleAddsHalfAgain()
        {
            NewGame();
            // A zero research probability keeps work producing contributions only.
            EmployeeManager.singleton.addResearchProbability = 0;
            var phone = StartTask();
            var amounts = new List<int>();
            foreach (var e in EmployeeManager.singleton.hiredEmployees) // one piece of work, then the task is gone
                e.onEmployeeContribute += (_, a, __) => { amounts.Add(a); TaskManager.singleton.onGoingTasks.Clear(); };
            Assert.True(UnityHost.RunUntil(() => amounts.Count > 0, 10));
            var bubble = UnityEngine.Object.FindObjectsByType<ContributeBubbleUI>(FindObjectsSortMode.None).Single();
            // Waits until the bubble has grown to full scale, within 0.001.
            Assert.True(UnityHost.RunUntil(() => Math.Abs(bubble.transform.localScale.x - 1) < 0.001f, 1));
            bubble.Expand(); // the player clicks it in flight
            UnityHost.Run(2);
            Assert.False(bubble.gameObject.activeSelf);
            var a = amounts[0];
            Assert.True(a > 0);
            // The phone gets a plus max(1, a/2) using integer division: a = 7 gives 7 + 3 = 10,
            // and a = 1 gives 1 + 1 = 2.
            Assert.Equal(a + Math.Max(1, a / 2), phone.hardwareScore + phone.softwareScore + phone.appearanceScore);
        }

        [Fact]
        public void ContributionGrowsWithABoostAreaBesideTheDesk()
        {
            NewGame();
            EmployeeManager.singleton.addResearchProbability = 0;
            // A fixed seed makes the 30 draws repeat from run to run.
            UnityEngine.Random.InitState(7);
            var e = Emp(0); // at the desk on cells (1..2, 0)
            e.employeeData.ability = 100; // abilityToWorkSpdCurve: 10 points a piece
            StartTask();
            // One frame lets the employee take up the task before amounts are recorded.
            UnityHost.Frame();
            var amounts = new List<int>();
            e.onEmployeeContribute += (_, a, __) => amounts.Add(a);
            // Each draw clears the list and returns a copy of 30 single-piece amounts.
            List<int> Draw() { amounts.Clear(); for (int i = 0; i < 30; i++) WorkOnce(e); return amounts.ToList(); }

            var before = e.boostMultiplier;
            var plain = Draw();
            // The plant goes on cell (1, 1), next to the desk cells.
            Placer.TryPlaceItem(Prefab("plant"), 1, 1);
            UnityHost.Frame();
            Assert.Equal(before * 1.5f, e.boostMultiplier, 3); // the desk's multiplier 1 + 0.5
            var boosted = Draw();
            // With before = 1, plain pieces stay within 1..10 and boosted ones within 1..15.
            Assert.All(plain, a => Assert.InRange(a, 1, Mathf.CeilToInt(10 * before)));
            Assert.All(boosted, a => Assert.InRange(a, 1, Mathf.CeilToInt(10 * before * 1.5f)));
            // Under seed 7, at least one boosted piece goes past the plain maximum.
            Assert.True(boosted.Max() > Mathf.CeilToInt(10 * before), "a boosted piece goes past the plain maximum");
        }

        [Fact]
        public void AtTheDeskEmployeesWorkOnScreenTalkAndABonusBubbleIsCollected()
        {
            NewGame();
            // A fixed seed keeps the bubble and chat timing repeatable.
            UnityEngine.Random.InitState(3);
            var phone = StartTask();
            var fb = UnityEngine.Object.FindObjectsByType<FloatingBubbleManager>(FindObjectsSortMode.None).Single();
            // A probability of 1 makes the bonus bubble appear during the first second.
            fb.appearProbability = 1;
            UnityHost.Run(1);
            var e = Emp(0);
            Assert.True(e.employeeAnimator.isWorking);
            var monitor = e.desk.GetComponentInChildren<MonitorScreenController>();
            Assert.InRange(monitor.progressBar.localScale.x, 0.0001f, 1f); // the progress bar follows the work ratio (a frame behind at most)
            var lag = Math.Abs(e.currentWorkRatio - monitor.progressBar.localScale.x);
            Assert.True(lag < 0.05f || lag > 0.95f, $"{lag}"); // or the ratio has just wrapped to a new contribution
            Assert.True(fb.bubble.isActive);

            TaskManager.singleton.onGoingTasks.Clear(); // work stops; the bubble still belongs to the phone
            UnityHost.Run(2);
            Assert.False(e.employeeAnimator.isWorking);
            int Score() => phone.hardwareScore + phone.softwareScore + phone.appearanceScore;
            var before = Score();
            // The bubble is collected after work has stopped and still adds to the phone's score.
            fb.bubble.GetBubble();
            UnityHost.Run(1.5f);
            Assert.True(Score() > before);
            Assert.False(fb.bubble.isActive);

            var chats = EmployeeManager.singleton.hiredEmployees.Select(h => h.GetComponentInChildren<EmployeeChatManager>()).ToArray();
            // Chat is waited for within a limit of 30.
            Assert.True(UnityHost.RunUntil(() => chats.Any(c => c.chatText.text.Length > 0), 30));
            var said = chats.First(c => c.chatText.text.Length > 0).chatText.text;
            // The spoken text must be one of the localized working or bored lines.
            Assert.Contains(said, ChatDatabase.singleton.workingChats.Concat(ChatDatabase.singleton.boredChats).Select(k => k.Loc()));
        }

        [Fact]
        public void ExperienceRaisesAbilityUpToTalentWithAHigherSalary()
        {
            NewGame();
            StartTask();
            var d = Emp(0).employeeData;
            (d.ability, d.talent, d.neededExperience) = (20, 21, 1);
            var salary = d.salary;
            WorkOnce(Emp(0));
            Assert.Equal(21, d.ability);
            // Each level raises the salary by 1000.
            Assert.Equal(salary + 1000, d.salary);
            Assert.Equal(int.MaxValue, d.neededExperience); // at talent: no more experience needed

            // A higher talent allows another level.
            d.talent = 30;
            d.neededExperience = 1;
            WorkOnce(Emp(0));
            Assert.Equal(22, d.ability);
            // Needed experience is the curve at ability/100 (22 gives 0.22) times the gain
            // multiplier, truncated to int.
            Assert.Equal((int)(EmployeeManager.singleton.expNeededByAbility.Evaluate(0.22f) * EmployeeManager.singleton.expGainMultiplier), d.neededExperience);
        }

        [Fact]
        public void NeighboursAtAdjacentDesksChangeEachOthersBoostWithALine()
        {
            NewGame();
            Placer.TryPlaceItem(Prefab("desk"), 3, 0); // beside desk 0 on cells (1..2, 0)
            EmployeeManager.singleton.HireEmployee(4, true, false); // a second product manager takes the free desk
            UnityHost.Run(0.1f);
            // a sits at desk 0 and b at the new desk.
            var a = DeskAt(1, 0).employeeOnDesk;
            var b = DeskAt(3, 0).employeeOnDesk;
            Assert.Equal(4, b.id);
            // The starting boost is 1.75 for an adventurous employee, otherwise 1.
            float Start(Employee e) => e.employeeData.personality == (int)Personality.Adventurous ? 1.75f : 1f;
            var chemistry = EmployeeManager.singleton.GetChemistry(a.employeeData, b.employeeData);
            Assert.Equal(EmployeeType.ProductManager, a.employeeData.type);
            Assert.True(chemistry < 0, "two product managers side by side work worse");
            Assert.Equal(Start(a) + chemistry, a.employeeChemistryManager.chemistryBoost, 3);
            // Chemistry is asked in both directions, so each side's boost uses its own view of the
            // other.
            Assert.Equal(Start(b) + EmployeeManager.singleton.GetChemistry(b.employeeData, a.employeeData), b.employeeChemistryManager.chemistryBoost, 3);
            // Pairs are stored as (smaller id, larger id), so the expected pair is built the same
            // way.
            Assert.Contains(new Vector2Int(Math.Min(a.id, b.id), Math.Max(a.id, b.id)), EmployeeChemistryManager.ConnectedLines);
            // At least one line renderer on either side is active.
            Assert.Contains(a.employeeChemistryManager.lineRenderers.Concat(b.employeeChemistryManager.lineRenderers), l => l.gameObject.activeSelf);
        }

        [Fact]
        public void HoveringADeskShowsItsEmployeeAndItsPanelRenamesAndRefusesToFireWithoutMoney()
        {
            NewGame();
            var desk = DeskAt(1, 0);
            var e = desk.employeeOnDesk;
            // The mouse is placed one unit above the desk.
            MouseAt(desk.transform.position + Vector3.up);
            UnityHost.Run(0.1f);
            var detail = EmployeeDetailUI.singleton;
            Assert.Contains(e.employeeData.name.Loc(), detail.nameText.text);
            Assert.Equal($"personality{e.employeeData.personality}".Loc(), detail.personalityText.text);

            // Clicking selects the desk; its selection panel then opens the stat panel.
            UnityHost.PressMouse(0);
            UnityHost.Run(0.2f);
            GridItemSelectionUI.singleton.OnShowEmployeeStatClicked();
            var stat = UnityEngine.Object.FindObjectsByType<EmployeeStatUI>(FindObjectsSortMode.None).Single(s => s.employeeData == e.employeeData);
            Assert.Equal(e.employeeData.ability.ToString(), stat.abilityText.text);

            stat.ChangeName();
            stat.nameInput.text = "Bob";
            // After the input text is set, this second call stores the name under customName plus
            // the id and shows it.
            stat.ChangeName();
            Assert.Equal("Bob", Util.GetString($"customName{e.id}"));
            Assert.Equal("Bob", stat.nameText.text);

            // One short of three salaries: with a salary of 5000 this is 14999, and the firing is
            // refused.
            GameManager.singleton.currentMoney = e.employeeData.salary * 3 - 1;
            stat.OnFireClicked();
            Assert.Contains(e, EmployeeManager.singleton.hiredEmployees);
            Assert.Same(e, desk.employeeOnDesk);
        }

        [Fact]
        public void ThePanelTransfersWithACardAndJumpsTheCameraToTheDesk()
        {
            NewGame();
            // The employee at desk (2, 3) is not a product manager, which the transfer checks
            // depend on.
            var e = DeskAt(2, 3).employeeOnDesk;
            EmployeeStatUI.ShowSingleEmployeeStat(e.employeeData);
            var stat = UnityEngine.Object.FindObjectsByType<EmployeeStatUI>(FindObjectsSortMode.None).Single(s => s.employeeData == e.employeeData);
            var type = e.employeeData.type;
            Assert.NotEqual(EmployeeType.ProductManager, type);
            stat.OnTransferClicked(); // no card: only a toast
            Assert.Equal(type, e.employeeData.type);

            // With a common card, the transfer goes through using the dropdown's first option.
            GameManager.singleton.AddTransferCard(TransferCardType.Common);
            stat.OnTransferClicked();
            TransferJobUI.singleton.dropdown.value = 0;
            TransferJobUI.singleton.Transfer();
            Assert.NotEqual(type, e.employeeData.type);
            Assert.NotEqual(EmployeeType.ProductManager, e.employeeData.type); // a product manager takes a special card
            // The transfer uses up the card.
            Assert.Equal(0, GameManager.singleton.GetTransferCardCnt(TransferCardType.Common));

            stat.JumpToPos();
            var pivot = CameraManager.singleton.rotatePivot.position;
            // The camera pivot matches the employee on x and z; height is ignored.
            Assert.Equal((e.transform.position.x, e.transform.position.z), (pivot.x, pivot.z));
        }

        [Fact]
        public void PoachingHiresForTheFeeOrChargesTheCancelFee()
        {
            NewGame();
            // A free desk for the poached employee.
            Placer.TryPlaceItem(Prefab("desk"), 5, 5);
            // A flat money curve at 5000 keeps Fee independent of the curve position.
            var rival = new Beans.CompanyInfo
            {
                name = "Rival", poachEmployees = new[] { 8, 9, 10 },
                moneyCurve = new AnimationCurve(new Keyframe(0, 5000), new Keyframe(1, 5000)),
            };
            var poach = UnityEngine.Object.FindObjectsByType<PoachUI>(FindObjectsInactive.Include, FindObjectsSortMode.None).First();
            // Budget fraction × 5000 × moneyMulti, truncated: 0.5 with a multiplier of 1 gives
            // 2500.
            long Fee(int i) => (long)(poach.budgets[i] * 5000 * Beans.OtherCompanyManager.singleton.moneyMulti);

            var money = GameManager.singleton.currentMoney;
            poach.Show(rival);
            poach.budgetDropdown.value = 1;
            poach.Poach();
            Dialog.singleton.Hide(false); // the player says no
            // Refusing charges only the cancel share of the fee, truncated to long.
            Assert.Equal(money - (long)(Fee(1) * poach.cancelFeePercent), GameManager.singleton.currentMoney);

            money = GameManager.singleton.currentMoney;
            poach.Show(rival);
            poach.budgetDropdown.value = 1;
            poach.Poach();
            Dialog.singleton.Hide(); // hire
            // Of ids 8, 9 and 10 offered, id 9 is the one hired.
            Assert.Contains(EmployeeManager.singleton.hiredEmployees, h => h.id == 9);
            Assert.Equal(money - Fee(1), GameManager.singleton.currentMoney);
        }

        [Fact]
        public void StaffListShowsHiredEmployeesSortedFilteredAndPaged()
        {
            NewGame();
            // Three desks in column 5, rows 0..2, for hires 4..6.
            for (int id = 4; id < 7; id++)
            {
                Placer.TryPlaceItem(Prefab("desk"), 5, id - 4);
                EmployeeManager.singleton.HireEmployee(id, true, false);
            }
            Example.Program.Run("call UIManager.buttonItemPairs.1.button");
            UnityHost.Run(0.5f);
            var list = UnityEngine.Object.FindObjectsByType<EmployeeListUI>(FindObjectsSortMode.None).Single();
            // Abilities of the rows currently visible.
            int[] Shown() => list.employeeStatUis.Where(s => s.gameObject.activeSelf).Select(s => s.employeeData.ability).ToArray();
            var all = EmployeeManager.singleton.hiredEmployeesData.Select(d => d.ability).OrderByDescending(x => x).ToArray();
            // Rows are sorted by ability, highest first; the first page holds four and the rest
            // are on the next page.
            Assert.Equal(all.Take(4), Shown());
            list.NextPage();
            Assert.Equal(all.Skip(4), Shown());
            // Filter options sit one index past their EmployeeType value.
            Example.Program.Run($"pick EmployeeListUI.filterDropdown {1 + (int)EmployeeType.HardwareEngineer}");
            Assert.Equal(EmployeeManager.singleton.hiredEmployeesData.Where(d => d.type == EmployeeType.HardwareEngineer)
                .Select(d => d.ability).OrderByDescending(x => x), Shown());
            list.Close();

            // Hire from the backup list, opened from the staff list: its row's hire button, with a free desk.
            var backup = EmployeeManager.singleton.allEmployees[8];
            EmployeeManager.singleton.backupEmployees.Add(backup);
            // A free desk is needed for the hire to succeed.
            Placer.TryPlaceItem(Prefab("desk"), 5, 5);
            Example.Program.Run("call UIManager.buttonItemPairs.1.button");
            // Button 7 opens the backup list from the staff list.
            Example.Program.Run("call UIManager.buttonItemPairs.7.button");
            Example.Program.Run("call BackupEmpStatUI.OnHireBtnClicked");
            Assert.Contains(backup, EmployeeManager.singleton.hiredEmployeesData);
            Assert.DoesNotContain(backup, EmployeeManager.singleton.backupEmployees);
        }
    }
}
