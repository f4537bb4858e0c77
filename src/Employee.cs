/*
 * Simulates one hired worker. Each frame it follows its desk's chair, keeps a valid index into
 * TaskManager.singleton.onGoingTasks, and advances a work ratio. Each time the ratio reaches 1, it
 * contributes points to the current task, gains experience and moves to the next ongoing task in
 * turn. Contributions go out through onEmployeeContribute with a ProjectType index, so listeners
 * decide what the points do. Seating at a WorkDesk parents the worker to the chair and triggers
 * chemistry recalculation for the worker and its neighbours, and the result feeds boostMultiplier.
 */
using System;
using Assets.SimpleLocalization.Scripts;
using UnityEngine;
using Office;

public class Employee : MonoBehaviour
{
    public EmployeeAnimator employeeAnimator;
    public Transform head;
    DateTime employDate;
    public Animator animator;
    private static readonly int IsWorking = Animator.StringToHash("isWorking");
    public WorkDesk desk;

    public EmployeeData employeeData;

    public float specialtyBoostValue => EmployeeManager.singleton.specialztyBoostValue;

    /// <summary>
    /// Specialty, chemistry and desk factors multiply; the overtime and flat additions are added
    /// afterwards, so they are not scaled. With no desk the desk factor is 1. Example: 1.5 × 1.2 ×
    /// (1.1 × 1) + 0.2 + 0 = 2.18.
    /// </summary>
    public float boostMultiplier => specialtyBoost * employeeChemistryManager.chemistryBoost * ((desk ? desk.boostMultiplier * desk.GetEfficiency() : 1f)) + EmployeeManager.singleton.overtimeBoost + EmployeeManager.singleton.boostAddition;

    public AnimationCurve abilityToWorkSpdCurve;

    /// <summary>
    /// Fraction of the current work cycle already done. Reaching 1 triggers a contribution.
    /// </summary>
    public float currentWorkRatio;
    /// <summary>
    /// Ratio gained per second at game speed 1. It is redrawn from workDurationRange at Start and
    /// after every completed cycle.
    /// </summary>
    public float currentWorkSpeed;

    public AnimationCurve abilityToSuperWorkCurve;
    public AnimationCurve abilityToChillCurve;

    /// <summary>
    /// x is the inclusive lower bound and y the inclusive upper bound for the float Random.Range
    /// that sets currentWorkSpeed.
    /// </summary>
    public Vector2 workDurationRange;

    public Action onDeskChanged;

    private MaterialPropertyBlock materialPropertyBlock;
    private static readonly int BaseMapSt = Shader.PropertyToID("_BaseMap_ST");

    /// <summary>
    /// spriteIndex receives a ProjectType value cast to int.
    /// </summary>
    public delegate void EmployeeContribute(int spriteIndex, int amount, TaskData task);

    public EmployeeContribute onEmployeeContribute;

    public EmployeeChemistryManager employeeChemistryManager;

    public int id => employeeData.id;

    /// <summary>
    /// Read by EmployeeChatManager: a positive value while a task is held selects the working chat
    /// lines.
    /// </summary>
    public int workStateMultiplier; //嗑药值

    /// <summary>
    /// The boost applies only to PhoneDevelop tasks whose phone type, as an int, equals
    /// employeeData.specialty. Otherwise it is 1.
    /// </summary>
    public float specialtyBoost => haveTask && currentTask.taskType == TaskType.PhoneDevelop && (int)currentTask.phoneData.phoneType == employeeData.specialty ? specialtyBoostValue : 1f;

    /// <summary>
    /// Returns null instead of throwing when the stored index has fallen outside a task list that
    /// shrank since it was chosen.
    /// </summary>
    public TaskData currentTask
    {
        get
        {
            if (currentTaskIndex < 0 || currentTaskIndex >= TaskManager.singleton.onGoingTasks.Count)
            {
                return null;
            }

            return TaskManager.singleton.onGoingTasks[currentTaskIndex];
        }
    }

    public bool haveTask => currentTask != null;

    private Transform _selfTrans;

    /// <summary>
    /// Caches the transform for Update's per-frame pinning and draws the first work speed.
    /// </summary>
    void Start()
    {
        _selfTrans = transform;
        RefreshWorkSpd();
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
        if (employeeData.id < 0) //还没初始化完毕
            return;

        if (desk != null)
        {
            // Position, rotation and scale are copied every frame, so the worker follows a desk
            // that is moved or rescaled.
            _selfTrans.position = desk.chair.position;
            _selfTrans.rotation = desk.chair.rotation;
            _selfTrans.localScale = desk.transform.localScale;
        }

        // With no valid task but tasks available, the worker restarts from the first task.
        if (!haveTask && TaskManager.singleton.onGoingTasks.Count > 0)
        {
            currentTaskIndex = 0;
        }

        // Reached only when the list is empty. The index returns to -1, the no-task marker.
        if (!haveTask && currentTaskIndex != -1)
        {
            currentTaskIndex = -1;
        }

        if (haveTask)
        {
            Work();
        }
    }

    /// <summary>
    /// -1 means no task. Other values index TaskManager.singleton.onGoingTasks and are revalidated
    /// by currentTask.
    /// </summary>
    public int currentTaskIndex = -1;

    /// <summary>
    /// Prorates the first partial month. Integer arithmetic truncates: 10 days employed in a 30-day
    /// month at salary 9000 gives 9000 × 10 / 30 = 3000. Once the days employed reach this month's
    /// length, the full salary is paid.
    /// </summary>
    public int GetSalaryPerMonth()
    {
        var employedFor = GameManager.singleton.currentTime - employDate;
        var now = GameManager.singleton.currentTime;
        var daysThisMonth = DateTime.DaysInMonth(now.Year, now.Month);
        return employedFor.Days >= daysThisMonth ? employeeData.salary : employeeData.salary * employedFor.Days / daysThisMonth;
    }

    public void GetHired(bool autoAssignDesk = true)
    {
        // The hire date is the baseline GetSalaryPerMonth measures against.
        employDate = GameManager.singleton.currentTime;
        transform.position = EmployeeManager.singleton.GetEmployeeStartSpot();
        if (autoAssignDesk)
        {
            // Takes the first free desk in the manager's order. If none is free, the worker stays
            // at the start spot without a desk.
            foreach (var d in OfficeFurnitureManager.singleton.desks)
            {
                if (d.employeeOnDesk == null)
                {
                    AssignDesk(d);
                    break;
                }
            }
        }
    }

    public void AssignDesk(WorkDesk workDesk)
    {
        if (desk)
        {
            desk.gridItem.selectableObject.onStateChanged = null;
            // the desk left is free again, unless a swap has already seated someone else there
            if (desk.employeeOnDesk == this)
                desk.employeeOnDesk = null;
        }

        desk = workDesk;
        workDesk.employeeOnDesk = this;
        transform.position = desk.chair.position;
        transform.rotation = desk.chair.rotation;
        // worldPositionStays keeps the chair pose just set.
        transform.SetParent(desk.chair, true);
        // The order matters. The first call refreshes the neighbours still recorded from the old
        // seat. RefreshImmediately then rescans at the new seat, and the second call refreshes the
        // new neighbours it found.
        employeeChemistryManager.RefreshAdjacent();
        employeeChemistryManager.RefreshImmediately();
        employeeChemistryManager.RefreshAdjacent();
        onDeskChanged?.Invoke();
    }

    void Work()
    {
        // Example: speed 0.5 at game speed 2 completes a cycle in one real second.
        currentWorkRatio += currentWorkSpeed * Time.deltaTime * GameManager.singleton.gameSpeed;

        if (currentWorkRatio >= 1f)
        {
            RefreshWorkSpd();

            // The base amount is the ability curve's value, floored to an int.
            ContributeToTask(Mathf.FloorToInt(abilityToWorkSpdCurve.Evaluate(employeeData.ability)));
            GainExperience();

            // Keeps only the fractional overshoot, so 1.3 becomes 0.3. A jump past 2 still yields
            // a single contribution.
            currentWorkRatio -= Mathf.FloorToInt(currentWorkRatio);
            // Moving on after every cycle spreads one worker's output round-robin across all
            // ongoing tasks.
            SwapTask();
        }
    }

    /// <summary>
    /// Each cycle costs one experience point while ability is below talent. At zero, ability rises
    /// by one and the next requirement is read from the curve at ability / 100, scaled by
    /// expGainMultiplier. Reaching talent parks the requirement at int.MaxValue.
    /// </summary>
    void GainExperience()
    {
        if (employeeData.talent <= employeeData.ability)
            return;
        employeeData.neededExperience -= 1;
        if (employeeData.neededExperience <= 0)
        {
            employeeData.GainAbility();
            employeeData.neededExperience = (int)(EmployeeManager.singleton.expNeededByAbility.Evaluate(employeeData.ability / 100f) * EmployeeManager.singleton.expGainMultiplier);
            if (employeeData.ability >= employeeData.talent)
            {
                employeeData.neededExperience = int.MaxValue;
            }
        }
    }

    /// <summary>
    /// Wraps from the last index to 0. With 3 tasks, index 2 goes to 0.
    /// </summary>
    void SwapTask()
    {
        if (TaskManager.singleton.onGoingTasks.Count <= 0)
        {
            currentTaskIndex = -1;
            return;
        }

        if (currentTaskIndex == TaskManager.singleton.onGoingTasks.Count - 1)
        {
            currentTaskIndex = 0;
        }
        else
        {
            currentTaskIndex += 1;
        }
    }

    void ContributeToTask(int amount)
    {
        //按一定概率加调研点
        if (UnityEngine.Random.value <= EmployeeManager.singleton.addResearchProbability)
        {
            // Research points are half the base amount, at least 1, and skip the boost: amount 5
            // gives 2, and amount 0 or 1 gives 1.
            onEmployeeContribute?.Invoke((int)ProjectType.Invest, Mathf.Max(1, (amount / 2)), currentTask);
            return;
        }

        // Probabilistic rounding of the boosted value. 3.4 becomes 3, plus 1 with probability 0.4,
        // so the average stays 3.4.
        var boosted = amount * boostMultiplier;
        amount = (int)boosted;
        if (UnityEngine.Random.value <= boosted - (int)boosted)
        {
            amount += 1;
        }

        // The int Range excludes its max, so the result lies between half (at least 1) and amount:
        // 4 gives 2 to 4. Amount 0 gives Range(1, 1), which returns 1.
        amount = UnityEngine.Random.Range(Mathf.Max(amount / 2, 1), amount + 1);

        if (currentTask is not null)
        {
            // Phone work is routed by employee type. Types not listed in the switch contribute
            // nothing.
            if (currentTask.taskType == TaskType.PhoneDevelop)
            {
                switch (employeeData.type)
                {
                    case EmployeeType.HardwareEngineer:
                        onEmployeeContribute?.Invoke((int)ProjectType.Hardware, amount, currentTask);
                        break;
                    case EmployeeType.SoftwareEngineer:
                        onEmployeeContribute?.Invoke((int)ProjectType.Software, amount, currentTask);
                        break;
                    case EmployeeType.Designer:
                        onEmployeeContribute?.Invoke((int)ProjectType.Designer, amount, currentTask);
                        break;
                    case EmployeeType.ProductManager:
                        // Picks one of the three consecutive ProjectType values starting at
                        // Hardware, each with equal chance.
                        var r = UnityEngine.Random.Range(0, 3);
                        onEmployeeContribute?.Invoke((int)ProjectType.Hardware + r, amount, currentTask);
                        break;
                }
            }
            else
            {
                // Every non-phone task receives Performance points regardless of employee type.
                onEmployeeContribute?.Invoke((int)ProjectType.Performance, amount, currentTask);
            }
        }
    }

    private void RefreshWorkSpd()
    {
        currentWorkSpeed = UnityEngine.Random.Range(workDurationRange.x, workDurationRange.y);
    }

    /// <summary>
    /// Enables the skin child chosen by skinIndex under the first child. It then sets tiling 1,1
    /// and the skin offset through a property block, so renderers can differ without separate
    /// material instances.
    /// </summary>
    public void Init(EmployeeData empData)
    {
        materialPropertyBlock = new MaterialPropertyBlock();

        employeeData = empData;
        var skinRenderer = transform.GetChild(0).GetChild(empData.skinIndex).GetComponent<SkinnedMeshRenderer>();
        skinRenderer.gameObject.SetActive(true);
        materialPropertyBlock.SetVector(BaseMapSt, new Vector4(1, 1, empData.skinOffset.x, empData.skinOffset.y));
        skinRenderer.SetPropertyBlock(materialPropertyBlock);
    }

    /// <summary>
    /// Frees the desk before destroying, so GetHired can hand it to someone else.
    /// </summary>
    public void Fire()
    {
        if (desk)
            desk.employeeOnDesk = null;
        Destroy(gameObject);
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }
}
