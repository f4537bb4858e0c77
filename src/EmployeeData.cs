/*
 * Holds one employee's serializable stats. The level is derived from ability by fixed thresholds.
 * Ability grows only up to talent, each point adds 1000 to salary and a localized message is
 * posted. Static tables give ability and salary ranges per level.
 */
using Assets.SimpleLocalization.Scripts;
using UnityEngine;

[System.Serializable]
public class EmployeeData
{
    public int id;
    public string name; //名字
    public EmployeeType type; //类型（软工什么的）
    public int ability;
    public int salary;
    public int talent;
    public Vector2 skinOffset;
    public short skinIndex;
    public int personality;
    public int specialty;

    /// <summary>
    /// neededExperience is not set here and keeps its int.MaxValue initializer.
    /// </summary>
    public EmployeeData(int id, string name, EmployeeType type, int ability, int salary, int talent,
        Vector2 skin, short skinIndex, int personality, int specialty)
    {
        this.name = name;
        this.type = type;
        this.ability = ability;
        this.salary = salary;
        this.talent = talent;
        this.id = id;
        this.skinOffset = skin;
        this.skinIndex = skinIndex;
        this.personality = personality;
        this.specialty = specialty;
    }

    public EmployeeLevel level => GetEmployeeLevel();

    //需要培训的工时
    public int neededExperience = int.MaxValue;

    /// <summary>
    /// Adds exactly one point and does nothing once ability has reached talent.
    /// </summary>
    public void GainAbility()
    {
        if (talent <= ability) //已经到了天赋上限
            return;
        ability += 1;
        salary += 1000;
        ShowAbilityMsg(1);
    }

    /// <summary>
    /// Clamps to the remaining headroom: ability 95, talent 98 and amount 5 give 3 points and 3000
    /// more salary.
    /// </summary>
    public void GainAbility(int amount)
    {
        if (ability >= talent)
            return;

        if (ability + amount > talent)
        {
            amount = talent - ability;
        }
        
        ability += amount;
        salary += 1000 * amount;
        ShowAbilityMsg(amount);
    }

    private void ShowAbilityMsg(float amount)
    {
        // Format arguments 0, 1 and 2 are the localized name, the amount and the new ability.
        var msg = string.Format(LocalizationManager.Localize("abilityImprovedTo"), LocalizationManager.Localize(name), amount,
            ability);
        if (ability >= talent)
        {
            msg += "," + LocalizationManager.Localize("reachedTalent") + ".";
        }
        UI.MessageUI.singleton.ShowMessage(msg, duration: 15f);
    }

    /// <summary>
    /// The boundaries coincide with GetEmployeeLevel's thresholds: Junior 15 to 30 matches 15 ≤
    /// ability &lt; 30. An unlisted level gives (0, 0).
    /// </summary>
    public static Vector2Int GetAbilityRangeByLevel(EmployeeLevel empLevel)
    {
        switch (empLevel)
        {
            case EmployeeLevel.Intern:
                return new Vector2Int(0, 15);
            case EmployeeLevel.Junior:
                return new Vector2Int(15, 30);
            case EmployeeLevel.Middle:
                return new Vector2Int(30, 50);
            case EmployeeLevel.Senior:
                return new Vector2Int(50, 75);
            case EmployeeLevel.Proficient:
                return new Vector2Int(75, 90);
            case EmployeeLevel.Chief:
                return new Vector2Int(90, 100);
        }

        return Vector2Int.zero;
    }

    /// <summary>
    /// Adjacent ranges overlap, for example Junior up to 12000 and Middle from 11000. An unlisted
    /// level gives 1000000 for both ends.
    /// </summary>
    public static Vector2Int GetSalaryRangeByLevel(EmployeeLevel empLevel)
    {
        switch (empLevel)
        {
            case EmployeeLevel.Intern:
                return new Vector2Int(3000, 5000);
            case EmployeeLevel.Junior:
                return new Vector2Int(5000, 12000);
            case EmployeeLevel.Middle:
                return new Vector2Int(11000, 25000);
            case EmployeeLevel.Senior:
                return new Vector2Int(22000, 35000);
            case EmployeeLevel.Proficient:
                return new Vector2Int(30000, 80000);
            case EmployeeLevel.Chief:
                return new Vector2Int(70000, 100000);
        }

        return new Vector2Int(1000000, 1000000);
    }

    /// <summary>
    /// Thresholds are exclusive upper bounds: ability 50 is Senior, and 90 or more is Chief.
    /// </summary>
    EmployeeLevel GetEmployeeLevel()
    {
        if (ability < 15)
            return EmployeeLevel.Intern;
        if (ability < 30)
            return EmployeeLevel.Junior;
        if (ability < 50)
            return EmployeeLevel.Middle;
        if (ability < 75)
            return EmployeeLevel.Senior;
        if (ability < 90)
            return EmployeeLevel.Proficient;
        return EmployeeLevel.Chief;
    }
}
