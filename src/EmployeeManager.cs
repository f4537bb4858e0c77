/*
 * Owns the staff. The roster (every employee the game can hire, id = position in allEmployees)
 * comes from the editor-set list `roster`; its salaries are scaled by the chosen continent's
 * salaryRatio and a saved "customName{id}" replaces an entry's name. Hiring instantiates the
 * employee prefab and seats it at a free desk (Employee.GetHired), firing pays three months'
 * salary as compensation, and Save/Load keep the hired staff with their desks, the backup
 * (candidate pool) list and the overtime still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization.Scripts;
using Office;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class EmployeeManager : SingletonBehaviour<EmployeeManager>
{
    /// <summary>One employee of the roster as set in the editor.</summary>
    [Serializable]
    public class RosterEntry
    {
        public int id;
        public string name; // RandomNames key
        public EmployeeType type;
        public int ability;
        public int talent;
        public int salary; // before the continent's salaryRatio
        public short skinIndex;
        public Vector2 skinOffset;
        public int personality;
        public int specialty; // PhoneType
    }

    /// <summary>What a save keeps of a hired employee: the values that change in play, and the desk.</summary>
    [Serializable]
    public class SavedEmployee
    {
        public int id;
        public EmployeeType type;
        public int ability;
        public int salary;
        public int neededExperience;
        public int placerIndex = -1;
        public int x;
        public int y;
    }

    public Employee employeePrefab;
    public GameObject statUIPrefab;
    public List<RosterEntry> roster = new List<RosterEntry>();

    public float specialztyBoostValue = 1.5f;
    public float overtimeBoost;
    public float boostAddition;
    public float expGainMultiplier = 1f;
    public AnimationCurve expNeededByAbility;
    [Range(0, 1)] public float addResearchProbability = 0.05f;

    public List<Employee> hiredEmployees = new List<Employee>();
    public List<EmployeeData> hiredEmployeesData = new List<EmployeeData>();
    public List<EmployeeData> backupEmployees = new List<EmployeeData>();
    public List<EmployeeData> allEmployees = new List<EmployeeData>();
    public Dictionary<int, EmployeeData> freeEmployees = new Dictionary<int, EmployeeData>();
    public bool haveBackup;

    public Action<EmployeeData> onEmployeeHired;
    public Action<EmployeeData> onEmployeeFired;

    private int _overtimeDays;

    protected override void Awake()
    {
        base.Awake();
        haveBackup = Util.HasKey("candidatePool");

        foreach (var entry in roster.OrderBy(x => x.id))
        {
            if (entry.id != allEmployees.Count)
            {
                Debug.LogError($"employee roster: expected id {allEmployees.Count}, found {entry.id}");
                continue;
            }

            var customName = $"customName{entry.id}";
            var data = new EmployeeData(entry.id,
                Util.HasKey(customName) ? Util.GetString(customName, entry.name) : entry.name,
                entry.type, entry.ability, entry.salary, entry.talent, entry.skinOffset, entry.skinIndex,
                entry.personality, entry.specialty);
            allEmployees.Add(data);
            freeEmployees.Add(data.id, data);
        }
    }

    private void Start()
    {
        // The continent is chosen in the menu; SellCountCalculator holds the continents.
        var calculator = SellCountCalculator.singleton;
        if (calculator && calculator.continentData && calculator.continentData.allContinentData is { Length: > 0 })
        {
            var ratio = calculator.currentContinent.salaryRatio;
            if (ratio > 0)
            {
                foreach (var data in allEmployees)
                {
                    data.salary = Mathf.RoundToInt(data.salary * ratio);
                }
            }
        }

        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        if (GameManager.singleton)
            GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (_overtimeDays <= 0)
            return;
        if (--_overtimeDays <= 0)
        {
            overtimeBoost = 0;
        }
    }

    public EmployeeData GetEmpDataById(int id)
    {
        return id >= 0 && id < allEmployees.Count ? allEmployees[id] : null;
    }

    /// <summary>
    /// Hires a roster employee: instantiates the prefab, seats it at the first free desk when
    /// autoAssignDesk, and announces the new hire when showMessage.
    /// </summary>
    public void HireEmployee(int id, bool autoAssignDesk, bool showMessage)
    {
        var data = GetEmpDataById(id);
        if (data == null || hiredEmployeesData.Contains(data))
        {
            Debug.LogWarning($"cannot hire employee {id}: unknown or already hired");
            return;
        }

        var employee = Instantiate(employeePrefab, transform);
        employee.Init(data);
        data.neededExperience = data.ability >= data.talent
            ? int.MaxValue
            : (int)(expNeededByAbility.Evaluate(data.ability / 100f) * expGainMultiplier);

        hiredEmployees.Add(employee);
        hiredEmployeesData.Add(data);
        freeEmployees.Remove(id);
        backupEmployees.Remove(data);

        employee.GetHired(autoAssignDesk);

        if (showMessage)
        {
            MessageUI.singleton.ShowMessage(Util.Loc("hire") + ": " + Util.Loc("abilitySalary",
                Util.Loc(data.name), data.ability, TranslationManager.singleton.jobToChinese[(int)data.type],
                data.salary, Util.Loc($"personality{data.personality}"), Util.Loc(((PhoneType)data.specialty).ToString())), 15f);
        }

        onEmployeeHired?.Invoke(data);
    }

    /// <summary>
    /// Hires the employee when a desk is free and calls onSuccess. With no free desk, an employee
    /// that may go to the backup list (addToBackup, and the candidate pool is unlocked) joins it
    /// and onSuccess is called; otherwise onCancel is called. Exactly one callback runs.
    /// </summary>
    public void TryHireEmployee(int id, Action onSuccess = null, Action onCancel = null, bool addToBackup = true)
    {
        if (!freeEmployees.TryGetValue(id, out var data))
        {
            onCancel?.Invoke();
            return;
        }

        if (OfficeFurnitureManager.singleton.desks.Any(desk => desk.employeeOnDesk == null))
        {
            HireEmployee(id, true, true);
            onSuccess?.Invoke();
            return;
        }

        if (addToBackup && haveBackup)
        {
            if (!backupEmployees.Contains(data))
                backupEmployees.Add(data);
            MessageUI.singleton.ShowMessage(Util.Loc("addedExtraToBackup"), 15f);
            onSuccess?.Invoke();
            return;
        }

        Toast.instance.Show(LocalizationManager.Localize("noDesk"), 3f);
        onCancel?.Invoke();
    }

    /// <summary>Dismisses a hired employee, paying three months' salary as compensation.</summary>
    public void FireEmployee(EmployeeData employeeData)
    {
        var employee = hiredEmployees.Find(emp => emp.employeeData == employeeData);
        if (!employee)
            return;

        long compensation = employeeData.salary * 3L;
        GameManager.singleton.currentMoney -= compensation;
        StatisticsManager.singleton.RecordLedger("salary", -compensation);

        hiredEmployees.Remove(employee);
        hiredEmployeesData.Remove(employeeData);
        freeEmployees[employeeData.id] = employeeData;

        employee.Fire();
        // The neighbours recompute their chemistry now that the desk is empty.
        if (employee.employeeChemistryManager)
            employee.employeeChemistryManager.RefreshAdjacent();

        onEmployeeFired?.Invoke(employeeData);
    }

    /// <summary>
    /// A free roster employee (not hired, not in the backup list) around the given level on the
    /// EmployeeLevel scale: the whole part is the level, the fraction the chance of the next one.
    /// When that level has nobody free, the nearest level that has someone is used.
    /// </summary>
    public EmployeeData GetRandomFreeEmployee(float level)
    {
        var candidates = freeEmployees.Values.Where(emp => !backupEmployees.Contains(emp)).ToList();
        if (candidates.Count == 0)
            return null;

        var target = Mathf.FloorToInt(level);
        if (UnityEngine.Random.value < level - target)
            target++;
        target = Mathf.Clamp(target, (int)EmployeeLevel.Intern, (int)EmployeeLevel.Chief);

        var nearest = candidates.Min(emp => Mathf.Abs((int)emp.level - target));
        var atLevel = candidates.Where(emp => Mathf.Abs((int)emp.level - target) == nearest).ToList();
        return atLevel[UnityEngine.Random.Range(0, atLevel.Count)];
    }

    public bool IsAllEmployeeMaxAbility()
    {
        return hiredEmployeesData.All(emp => emp.ability >= emp.talent);
    }

    /// <summary>Every employee works with an extra boost for that many days.</summary>
    public void WorkOvertime(int days, float boost)
    {
        overtimeBoost = boost;
        _overtimeDays = days;
    }

    /// <summary>
    /// What neighbour b adds to a's efficiency: a product manager lifts the non-managers next to
    /// them, two managers side by side get in each other's way, and a shared personality or a
    /// shared specialty makes them work better together.
    /// </summary>
    public float GetChemistry(EmployeeData a, EmployeeData b)
    {
        var chemistry = 0f;
        if (b.type == EmployeeType.ProductManager)
        {
            chemistry += a.type == EmployeeType.ProductManager ? -0.2f : 0.3f;
        }

        if (a.personality == b.personality)
            chemistry += 0.1f;
        if (a.specialty == b.specialty)
            chemistry += 0.2f;
        return chemistry;
    }

    /// <summary>Where a new employee appears: an empty cell of the active office, else here.</summary>
    public Vector3 GetEmployeeStartSpot()
    {
        foreach (var placer in ItemPlaceManager.singleton.itemPlacers)
        {
            if (!placer.gameObject.activeInHierarchy)
                continue;
            var spot = placer.GetEmptySpot();
            if (spot.y >= -100f)
                return spot;
        }

        return transform.position;
    }

    public void Save()
    {
        var placers = ItemPlaceManager.singleton.itemPlacers;
        var saved = new List<SavedEmployee>();
        foreach (var employee in hiredEmployees)
        {
            var data = employee.employeeData;
            var entry = new SavedEmployee
            {
                id = data.id, type = data.type, ability = data.ability, salary = data.salary,
                neededExperience = data.neededExperience
            };
            var gridItem = employee.desk ? employee.desk.GetComponent<GridItem>() : null;
            if (gridItem)
            {
                entry.placerIndex = Array.IndexOf(placers, gridItem.parentPlacer);
                entry.x = gridItem.gridCoord.x;
                entry.y = gridItem.gridCoord.y;
            }

            saved.Add(entry);
        }

        DataSerializer.Save("hiredEmployees", saved);
        DataSerializer.Save("backupEmployees", backupEmployees.Select(x => x.id).ToList());
        DataSerializer.Save("overtimeDays", _overtimeDays);
        DataSerializer.Save("overtimeBoost", overtimeBoost);
    }

    /// <summary>Runs after ItemPlaceManager.Load, so the saved desks stand again.</summary>
    public void Load()
    {
        var saved = DataSerializer.Load("hiredEmployees", (List<SavedEmployee>)null) ?? new List<SavedEmployee>();
        foreach (var entry in saved)
        {
            var data = GetEmpDataById(entry.id);
            if (data == null)
                continue;
            data.type = entry.type;
            data.ability = entry.ability;
            data.salary = entry.salary;

            HireEmployee(entry.id, false, false);
            data.neededExperience = entry.neededExperience;

            var employee = hiredEmployees.Last();
            var desk = FindDesk(entry.placerIndex, entry.x, entry.y) ??
                       OfficeFurnitureManager.singleton.desks.FirstOrDefault(d => d.employeeOnDesk == null);
            if (desk)
                employee.AssignDesk(desk);
        }

        var backupIds = DataSerializer.Load("backupEmployees", (List<int>)null) ?? new List<int>();
        backupEmployees = backupIds.Select(GetEmpDataById).Where(x => x != null).ToList();

        _overtimeDays = DataSerializer.Load("overtimeDays", 0);
        overtimeBoost = _overtimeDays > 0 ? DataSerializer.Load("overtimeBoost", 0f) : 0f;
    }

    private WorkDesk FindDesk(int placerIndex, int x, int y)
    {
        if (placerIndex < 0)
            return null;
        var placers = ItemPlaceManager.singleton.itemPlacers;
        foreach (var desk in OfficeFurnitureManager.singleton.desks)
        {
            var gridItem = desk.GetComponent<GridItem>();
            if (desk.employeeOnDesk == null && gridItem &&
                Array.IndexOf(placers, gridItem.parentPlacer) == placerIndex &&
                gridItem.gridCoord == new Vector2Int(x, y))
                return desk;
        }

        return null;
    }
}
