/*
 * Unlocks headcount achievements: each hire recounts hired employees against empCnts and unlocks
 * every achievement whose count has been reached.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmpCntAchievementManager : MonoBehaviour
{
    public int[] empCnts;
    public string[] achievementNames;
    private List<Steamworks.Data.Achievement> _achievements = new ();

    private void Start()
    {
        for (var i = 0; i < achievementNames.Length; i++)
        {
            _achievements.Add(new Steamworks.Data.Achievement(achievementNames[i]));
        }
        EmployeeManager.singleton.onEmployeeHired += OnEmployeeHired;
        // Running it once at start unlocks counts already reached, e.g. from a loaded save,
        // without waiting for a hire.
        OnEmployeeHired(null);
    }

    private void OnDestroy()
    {
        EmployeeManager.singleton.onEmployeeHired -= OnEmployeeHired;
    }

    private void OnEmployeeHired(EmployeeData _)
    {
        for (var i = 0; i < empCnts.Length; i++)
        {
            // Checking stops at the first count not reached, so empCnts must be ascending.
            if (EmployeeManager.singleton.hiredEmployees.Count < empCnts[i])
            {
                break;
            }
            if (!Util.IsUnlocked(_achievements[i]))
            {
                AchievementManager.TriggerAchievement(_achievements[i]);
            }
        }
    }
}
