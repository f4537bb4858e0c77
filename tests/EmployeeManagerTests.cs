/*
 * Builds a small Unity scene through UnityHost that holds the singletons that hiring, firing and
 * saving reach. It then drives EmployeeManager directly and checks its lists, desks, money ledger
 * and events. NewOffice runs two Build passes with one Frame between them. The first creates the
 * managers and loads the roster JSON into EmployeeManager. The second places desks on the placer's
 * grid and registers them with OfficeFurnitureManager. Each test first calls Engine.Fresh, so
 * saved strings and objects from an earlier test are gone, and most tests end by requiring the
 * shared Errors list to be empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Office;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// EmployeeManager in a small office: the managers hiring and firing touch, one grid with
    /// desks standing apart (no chemistry lines), the employee prefab, and the roster from
    /// Assets/Data/EmployeeManager.json.
    /// </summary>
    public class EmployeeManagerTests
    {
        /// <summary>
        /// Handles into the built scene, so tests reach the manager, game, placer and desks without
        /// searching for them.
        /// </summary>
        private class TestOffice
        {
            public EmployeeManager manager;
            public GameManager game;
            public ItemPlacer placer;
            /// <summary>
            /// Desks in creation order; desk i stands at grid cell (2*i, 0).
            /// </summary>
            public List<WorkDesk> desks = new List<WorkDesk>();
        }

        /// <summary>Errors and exceptions the game logged since the last NewOffice.</summary>
        private static readonly List<string> Errors = new List<string>();

        /// <summary>
        /// The static constructor runs once, so the handler is attached once and stays for every
        /// test; Errors is shared, which is why NewOffice clears it.
        /// </summary>
        static EmployeeManagerTests()
        {
            Debug.onLog += (type, text) =>
            {
                // Warnings and plain logs are ignored; only Error and Exception entries count as
                // failures.
                if (type == LogType.Error || type == LogType.Exception) Errors.Add(text);
            };
        }

        /// <summary>
        /// With deskCnt zero the office has no seats, which is enough for tests that only need the
        /// roster, overtime or chemistry.
        /// </summary>
        private static TestOffice NewOffice(int deskCnt)
        {
            // Clearing here limits the Errors check to what this office logs.
            Errors.Clear();
            var office = new TestOffice();
            var prefab = NewEmployeePrefab();
            // First pass: every manager that EmployeeManager's calls reach; the Frame after it
            // runs one frame before any desk exists.
            UnityHost.Build(() =>
            {
                office.game = new GameObject("GameManager").AddComponent<GameManager>();
                office.game.dayProgress = new GameObject("dayProgress").AddComponent<Image>();
                new GameObject("TaskManager").AddComponent<TaskManager>();
                new GameObject("MessageUI").AddComponent<MessageUI>().messageItemUIContainer = new GameObject("messages").transform;
                var toast = new GameObject("Toast").AddComponent<Toast>();
                // Toast keeps its text field private, so it is set by reflection; if no instance
                // field of that name exists, GetField returns null and SetValue throws.
                typeof(Toast).GetField("text", BindingFlags.Instance | BindingFlags.NonPublic)
                    .SetValue(toast, new GameObject("toastText").AddComponent<TextMeshProUGUI>());
                new GameObject("TranslationManager").AddComponent<TranslationManager>();
                new GameObject("StatisticsManager").AddComponent<StatisticsManager>();

                var placeManager = new GameObject("ItemPlaceManager").AddComponent<ItemPlaceManager>();
                // Disabled, so Unity calls none of its per-frame methods; the tests only need its
                // itemPlacers list.
                placeManager.enabled = false;
                office.placer = new GameObject("placer").AddComponent<ItemPlacer>();
                office.placer.boxCollider = office.placer.gameObject.AddComponent<BoxCollider>();
                // The one placer whose grid the desks are written into below.
                placeManager.itemPlacers = new[] { office.placer };
                new GameObject("OfficeFurnitureManager").AddComponent<OfficeFurnitureManager>().allFurniturePrefabs = new GridItem[0];

                office.manager = new GameObject("EmployeeManager").AddComponent<EmployeeManager>();
                office.manager.employeePrefab = prefab;
                office.manager.statUIPrefab = UnityHost.CreatePrefab("statUI");
                // FromJsonOverwrite sets only the fields named in the JSON, so the prefab
                // references assigned just above survive the load.
                JsonUtility.FromJsonOverwrite(
                    File.ReadAllText(Path.Combine(UnityHost.assetsPath, "Data", "EmployeeManager.json")), office.manager);
            });
            UnityHost.Frame();

            // Second pass: each desk gets a SelectableObject, a GridItem, a WorkDesk and a chair
            // child.
            UnityHost.Build(() =>
            {
                for (var i = 0; i < deskCnt; i++)
                {
                    var go = new GameObject($"desk{i}");
                    go.AddComponent<SelectableObject>();
                    var gridItem = go.AddComponent<GridItem>();
                    var desk = go.AddComponent<WorkDesk>();
                    desk.gridItem = gridItem;
                    desk.chair = new GameObject("chair").transform;
                    desk.chair.SetParent(go.transform);
                    // Two cells apart, so no desk is next to another.
                    gridItem.GetPlaced(office.placer, new RectInt(2 * i, 0, 1, 1));
                    // The grid cell matches the rectangle given to GetPlaced; desk 1, for example,
                    // goes to (2, 0).
                    office.placer.grid[2 * i, 0] = gridItem;
                    // Registering the desk here lets hiring find it; the hiring tests expect every
                    // new hire to land on one of these desks.
                    OfficeFurnitureManager.singleton.desks.Add(desk);
                    office.desks.Add(desk);
                }
            });
            return office;
        }

        /// <summary>
        /// The prefab is a root with a body holding two inactive skinned meshes and six line
        /// renderers, plus an Employee and an EmployeeChemistryManager linked both ways.
        /// </summary>
        private static Employee NewEmployeePrefab()
        {
            var root = UnityHost.CreatePrefab("Employee");
            var body = new GameObject("body");
            body.transform.SetParent(root.transform);
            for (var i = 0; i < 2; i++)
            {
                var skin = new GameObject($"skin{i}");
                skin.transform.SetParent(body.transform);
                skin.AddComponent<SkinnedMeshRenderer>();
                skin.SetActive(false);
            }

            var lines = new LineRenderer[6];
            for (var i = 0; i < lines.Length; i++)
            {
                var line = new GameObject($"line{i}");
                line.transform.SetParent(root.transform);
                lines[i] = line.AddComponent<LineRenderer>();
            }

            var employee = root.AddComponent<Employee>();
            var chemistry = root.AddComponent<EmployeeChemistryManager>();
            chemistry.employee = employee;
            chemistry.lineRenderers = lines;
            // Completes the two-way link between Employee and EmployeeChemistryManager;
            // chemistry.employee was set two lines up.
            employee.employeeChemistryManager = chemistry;
            return employee;
        }

        [Fact]
        public void RosterHasEveryTypeAndLevelWithIdsInOrder()
        {
            Engine.Fresh();
            var manager = NewOffice(0).manager;
            var all = manager.allEmployees;
            // Ids must equal list positions; a roster of 40 must hold exactly ids 0 to 39 in that
            // order, so an id can serve as an index.
            Assert.Equal(Enumerable.Range(0, all.Count), all.Select(x => x.id));
            // freeEmployees is keyed by id; equal counts mean that nobody is hired when the game
            // starts.
            Assert.Equal(all.Count, manager.freeEmployees.Count);
            // Every EmployeeType paired with every EmployeeLevel must appear at least once.
            foreach (EmployeeType type in Enum.GetValues(typeof(EmployeeType)))
            foreach (EmployeeLevel level in Enum.GetValues(typeof(EmployeeLevel)))
                Assert.Contains(all, x => x.type == type && x.level == level);
            foreach (var data in all)
            {
                var salaries = EmployeeData.GetSalaryRangeByLevel(data.level);
                // x is the lowest and y the highest salary for the level, and both bounds are
                // included.
                Assert.InRange(data.salary, salaries.x, salaries.y);
                Assert.True(data.talent >= data.ability);
                Assert.Contains(data.name, RandomNames.maleNames.Concat(RandomNames.femaleNames));
            }
        }

        [Fact]
        public void SavedCustomNameReplacesTheRosterName()
        {
            Engine.Fresh();
            // Written before NewOffice, so the roster load sees it; the key is the prefix followed
            // by the employee id.
            Util.SetString("customName2", "Ada");
            Assert.Equal("Ada", NewOffice(0).manager.GetEmpDataById(2).name);
        }

        [Fact]
        public void HiringSeatsEachEmployeeAtAFreeDeskAndAnnouncesIt()
        {
            Engine.Fresh();
            var office = NewOffice(3);
            var manager = office.manager;
            var announced = new List<int>();
            manager.onEmployeeHired += data => announced.Add(data.id);

            // Three hires for three desks, all with the same two flags.
            foreach (var id in new[] { 0, 1, 2 })
                manager.HireEmployee(id, true, false);

            // onEmployeeHired fires once for each hire, in call order.
            Assert.Equal(new[] { 0, 1, 2 }, announced);
            Assert.Equal(new[] { 0, 1, 2 }, manager.hiredEmployees.Select(x => x.id));
            // hiredEmployeesData must run parallel to hiredEmployees, entry by entry.
            Assert.Equal(manager.hiredEmployees.Select(x => x.employeeData), manager.hiredEmployeesData);
            Assert.Equal(3, manager.hiredEmployees.Select(x => x.desk).Distinct().Count());
            foreach (var employee in manager.hiredEmployees)
            {
                Assert.Same(employee, employee.desk.employeeOnDesk);
                Assert.False(manager.freeEmployees.ContainsKey(employee.id));
                var data = employee.employeeData;
                // The curve is sampled at ability / 100, scaled and then truncated; a sample of
                // 2.2 with a multiplier of 1.5 gives 3.3, stored as 3.
                Assert.Equal((int)(manager.expNeededByAbility.Evaluate(data.ability / 100f) * manager.expGainMultiplier),
                    data.neededExperience);
            }
            Assert.Empty(Errors);
        }

        [Fact]
        public void MovingAnEmployeeFreesTheDeskLeft()
        {
            Engine.Fresh();
            var office = NewOffice(3);
            var manager = office.manager;
            manager.HireEmployee(0, true, false);
            // Employee 0 moves from desk 0 to desk 2, and AssignDesk is expected to clear the desk
            // left behind.
            manager.hiredEmployees[0].AssignDesk(office.desks[2]);
            Assert.Null(office.desks[0].employeeOnDesk);
            manager.HireEmployee(1, true, false); // the next hire takes the desk left
            Assert.Same(office.desks[0], manager.hiredEmployees[1].desk);
            Assert.Empty(Errors);
        }

        [Fact]
        public void FiringPaysThreeMonthsSalaryAndFreesTheDesk()
        {
            Engine.Fresh();
            var office = NewOffice(2);
            var manager = office.manager;
            manager.HireEmployee(0, true, false);
            manager.HireEmployee(1, true, false);
            var fired = manager.hiredEmployees[0];
            var data = fired.employeeData;
            var desk = fired.desk;
            EmployeeData announced = null;
            manager.onEmployeeFired += x => announced = x;
            // Read after both hires, so the difference below comes from the firing alone.
            var money = office.game.currentMoney;

            manager.FireEmployee(data);
            // Unity destroys objects at the end of a frame, so the Frame must run before the
            // destroyed check.
            UnityHost.Frame();

            // 3L keeps the product in long; a salary of 3000 costs 9000.
            Assert.Equal(money - data.salary * 3L, office.game.currentMoney);
            Assert.Equal(-data.salary * 3L, StatisticsManager.singleton.ledger.Last().amount);
            Assert.Same(data, announced);
            Assert.Null(desk.employeeOnDesk);
            // Unity's overloaded == treats a destroyed object as null.
            Assert.True(fired == null);
            Assert.Equal(new[] { 1 }, manager.hiredEmployees.Select(x => x.id));
            // The fired id goes back into the free pool.
            Assert.True(manager.freeEmployees.ContainsKey(0));
            Assert.Empty(Errors);
        }

        [Fact]
        public void TryHireCallsExactlyOneCallback()
        {
            Engine.Fresh();
            var manager = NewOffice(1).manager;
            int success = 0, cancel = 0;

            // One desk and no one hired, so id 4 gets a seat and only the success callback runs.
            manager.TryHireEmployee(4, () => success++, () => cancel++);
            Assert.Equal((1, 0), (success, cancel));

            // No free desk and no candidate pool: refused.
            manager.TryHireEmployee(5, () => success++, () => cancel++);
            Assert.Equal((1, 1), (success, cancel));
            Assert.Single(manager.hiredEmployees);

            // With the candidate pool the employee waits in the backup list, unless told not to.
            manager.haveBackup = true;
            manager.TryHireEmployee(5, () => success++, () => cancel++, false);
            Assert.Equal((1, 2), (success, cancel));
            // With the default last argument, id 5 goes to the backup list and counts as a
            // success, while hiredEmployees stays at one.
            manager.TryHireEmployee(5, () => success++, () => cancel++);
            Assert.Equal((2, 2), (success, cancel));
            Assert.Equal(new[] { 5 }, manager.backupEmployees.Select(x => x.id));
            Assert.Single(manager.hiredEmployees);

            // An employee already hired is refused.
            manager.TryHireEmployee(4, () => success++, () => cancel++);
            // Refused even with the candidate pool on.
            Assert.Equal((2, 3), (success, cancel));
            Assert.Empty(Errors);
        }

        [Fact]
        public void SaveThenLoadRestoresStaffAbilitiesDesksAndBackup()
        {
            Engine.Fresh();
            var office = NewOffice(3);
            var manager = office.manager;
            manager.HireEmployee(0, true, false);
            manager.HireEmployee(1, true, false);
            manager.HireEmployee(2, true, false);
            // Move employee 0 to the third desk: a seat that is not the first free one.
            manager.FireEmployee(manager.GetEmpDataById(2));
            manager.hiredEmployees[0].AssignDesk(office.desks[2]);
            // Desk 0 is left empty, so Load must restore employee 0 to desk 2 and not to the first
            // free desk.
            office.desks[0].employeeOnDesk = null;
            // Ability, type and needed experience are changed so that the round trip has values
            // that differ from the roster's.
            manager.GetEmpDataById(1).GainAbility(3);
            manager.GetEmpDataById(1).type = EmployeeType.Designer;
            manager.GetEmpDataById(1).neededExperience = 7;
            manager.backupEmployees.Add(manager.GetEmpDataById(9));
            manager.WorkOvertime(10, 0.5f);
            // Desks are compared by grid coordinate, because the reload builds new desk objects at
            // the same cells.
            var before = manager.hiredEmployees.Select(x =>
                (x.id, x.employeeData.ability, x.employeeData.salary, x.employeeData.type, x.employeeData.neededExperience,
                    x.desk.gridItem.gridCoord)).ToList();
            manager.Save();

            // Only UnityHost.Reset runs, not Engine.Fresh, so the persistent data path still
            // points at the folder Save wrote to.
            UnityHost.Reset();
            office = NewOffice(3);
            manager = office.manager;
            manager.Load();

            var after = manager.hiredEmployees.Select(x =>
                (x.id, x.employeeData.ability, x.employeeData.salary, x.employeeData.type, x.employeeData.neededExperience,
                    x.desk.gridItem.gridCoord)).ToList();
            Assert.Equal(before, after);
            Assert.All(manager.hiredEmployees, x => Assert.Same(x, x.desk.employeeOnDesk));
            Assert.Null(office.desks[0].employeeOnDesk);
            Assert.Equal(new[] { 9 }, manager.backupEmployees.Select(x => x.id));
            Assert.Equal(0.5f, manager.overtimeBoost);
            // Employees restored by Load leave the free pool.
            Assert.False(manager.freeEmployees.ContainsKey(0));
            Assert.Empty(Errors);
        }

        [Fact]
        public void OvertimeLastsItsDays()
        {
            Engine.Fresh();
            var office = NewOffice(0);
            office.manager.WorkOvertime(2, 0.3f);
            // onDayPassed is invoked as a delegate: after one of two days the boost stays, and
            // after the second it drops to 0.
            office.game.onDayPassed();
            Assert.Equal(0.3f, office.manager.overtimeBoost);
            office.game.onDayPassed();
            Assert.Equal(0f, office.manager.overtimeBoost);
        }

        [Fact]
        public void ChemistryFavoursAProductManagerNeighbour()
        {
            Engine.Fresh();
            var manager = NewOffice(0).manager;
            // Only type, personality and specialty vary; every other constructor argument is
            // fixed.
            EmployeeData Emp(EmployeeType type, int personality, int specialty) =>
                new EmployeeData(0, "maleName1", type, 10, 3000, 20, Vector2.zero, 0, personality, specialty);

            var pm = Emp(EmployeeType.ProductManager, 0, 0);
            var engineer = Emp(EmployeeType.HardwareEngineer, 1, 1);
            // A hardware engineer next to a product manager scores at least 0.3.
            Assert.True(manager.GetChemistry(engineer, pm) >= 0.3f);
            // Two product managers score at most -0.1.
            Assert.True(manager.GetChemistry(pm, Emp(EmployeeType.ProductManager, 2, 2)) <= -0.1f);
            // Matching personality and specialty (1, 1) raises the engineer's score with a product
            // manager to at least 0.6.
            Assert.True(manager.GetChemistry(engineer, Emp(EmployeeType.ProductManager, 1, 1)) >= 0.6f);
            // A designer with different traits gives exactly 0.
            Assert.Equal(0f, manager.GetChemistry(engineer, Emp(EmployeeType.Designer, 2, 2)));
        }

        [Fact]
        public void RandomFreeEmployeeIsOfTheAskedLevel()
        {
            Engine.Fresh();
            var manager = NewOffice(0).manager;
            // Twenty draws at 3 must each return a Senior.
            for (var i = 0; i < 20; i++)
                Assert.Equal(EmployeeLevel.Senior, manager.GetRandomFreeEmployee(3f).level);
            Assert.Contains(manager.GetRandomFreeEmployee(9f).level, new[] { EmployeeLevel.Chief });
        }
    }
}
