/*
 * Runs timed development tasks, either a phone or a single attribute. AddTask stamps the start
 * with the game clock and sets a duration from the base times and durationMultiplier. Each day
 * OnDayPassed finishes overdue tasks: attribute tasks create the attribute, and phone tasks are
 * rated or, when enough money is held, a dialog offers a paid press conference. onTaskAdded and
 * onTaskRemoved let listeners mirror the list, and Load replays onTaskAdded for restored tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ToolBox.Serialization;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;
using UnityEngine.Serialization;

/// <summary>
/// Holds one of two kinds, and the fields of the other kind stay default.
/// </summary>
[Serializable]
public class TaskData
{
    public int[] targetScores;
    public TaskType taskType;
    public AttrDevelopData attrDevelopData;
    public PhoneData phoneData;
    public int totalDays;
    public DateTime startDay;

    public TaskData(AttrDevelopData attrDevelopData, int totalDays)
    {
        this.attrDevelopData = attrDevelopData;
        this.totalDays = totalDays;
        this.taskType = TaskType.AttrDevelop;
        startDay = GameManager.singleton.currentTime;
    }

    public TaskData(PhoneData phoneData, int totalDays)
    {
        this.phoneData = phoneData;
        this.totalDays = totalDays;
        this.taskType = TaskType.PhoneDevelop;
        startDay = GameManager.singleton.currentTime;
    }

    /// <summary>
    /// Whole days elapsed over total days, e.g. 3 of 5 → 0.6. It can go past 1 before the task is
    /// finished.
    /// </summary>
    public float progress => (float)(GameManager.singleton.currentTime - startDay).Days / totalDays;
}

public class TaskManager : SingletonBehaviour<TaskManager>
{
    /// <summary> basic attribute research time </summary>
    public int attrTaskDuration = 90;
    public int taskDuration = 5;
    /// <summary>
    /// Applied only when a task is created, so running tasks keep their length.
    /// </summary>
    public float durationMultiplier = 1f;

    public List<TaskData> onGoingTasks = new List<TaskData>();
    [FormerlySerializedAs("costToDurationCurve")] public AnimationCurve qualityToDurationCurve;
    public AnimationCurve abilityToEfficiencyCurve;

    public Action<TaskData> onTaskAdded;
    public Action<TaskData> onTaskRemoved;

    public void Save()
    {
        DataSerializer.Save("tasks", onGoingTasks);
    }

    public void Load()
    {
        // A missing save becomes an empty list. Replaying onTaskAdded lets listeners rebuild from
        // the loaded tasks.
        onGoingTasks = DataSerializer.Load("tasks", default(List<TaskData>)) ?? new List<TaskData>();
        foreach (var task in onGoingTasks)
        {
            onTaskAdded?.Invoke(task);
        }
    }

    public void AddTask(AttrDevelopData attrDevelopData)
    {
        // Truncates, e.g. 90 × 1.25 = 112.5 → 112 days.
        onGoingTasks.Add(new TaskData(attrDevelopData, (int)(attrTaskDuration * durationMultiplier)));
        onTaskAdded?.Invoke(onGoingTasks.Last());
    }

    public void AddTask(PhoneData phoneData, int[] targetScores)
    {
        // The phone's score is cleared before development starts.
        phoneData.ClearScore();
        onGoingTasks.Add(new TaskData(phoneData, (int)(taskDuration * durationMultiplier)));
        // Stores a copy, so later changes to the caller's array don't reach the task.
        onGoingTasks.Last().targetScores = targetScores.ToArray();
        onTaskAdded?.Invoke(onGoingTasks.Last());
    }

    private int GetTaskDuration(float quality, int totalAbility)
    {
        // Curve duration divided by the efficiency curve, rounded up, e.g. 12 / 5 = 2.4 → 3.
        return Mathf.CeilToInt(qualityToDurationCurve.Evaluate(quality) / abilityToEfficiencyCurve.Evaluate(totalAbility));
    }

    void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;

        // Scales the base durations once by the saved continent's ratio, e.g. 0.8 × 90 = 72.
        if (DataSerializer.HasKey("continentIndex"))
        {
            var continent = DataSerializer.Load("continentIndex", 0);
            var durationRatio = SellCountCalculator.singleton.continentData.allContinentData[continent].rdDurationRatio;
            taskDuration = Mathf.RoundToInt(durationRatio * taskDuration);
            attrTaskDuration = Mathf.RoundToInt(durationRatio * attrTaskDuration);
        }
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    void OnDayPassed()
    {
        for (var i = 0; i < onGoingTasks.Count; i++)
        {
            var task = onGoingTasks[i];
            // Strictly greater, so a 5-day task finishes once more than 5 days have passed.
            if ((GameManager.singleton.currentTime - task.startDay).TotalDays > task.totalDays)
            {
                if (task.taskType == TaskType.PhoneDevelop)
                {
                    // Only a player with at least 200000 is offered the press conference.
                    if (GameManager.singleton.currentMoney >= 200000)
                    {
                        // Both dialog callbacks remove this task itself, wherever it stands in the
                        // list by the time the player answers.
                        Dialog.singleton.Show(LocalizationManager.Localize("developmentCompleted"),
                            string.Format(LocalizationManager.Localize("RDCompleteLetsReview"), task.phoneData.phoneName),
                            string.Format(LocalizationManager.Localize("conveneConference"), 200000), () =>
                            {
                                GameManager.singleton.currentMoney -= 200000;
                                StatisticsManager.singleton.RecordLedger("presConf", -200000);
                                ConferenceStarter.singleton.pressConfManager.StartConference(task.phoneData);
                                onGoingTasks.Remove(task);
                                onTaskRemoved?.Invoke(task);
                            }, LocalizationManager.Localize("launchDirectly"), () =>
                            {
                                RatingManager.singleton.Rate(task.phoneData);
                                onGoingTasks.Remove(task);
                                onTaskRemoved?.Invoke(task);
                            }, true, -1);
                    }
                    else
                    {
                        // Without enough money the phone is rated at once.
                        RatingManager.singleton.Rate(task.phoneData);
                        onGoingTasks.RemoveAt(i--);
                        onTaskRemoved?.Invoke(task);   
                    }
                }
                else
                {
                    // Attribute tasks finish by creating the researched attribute.
                    PhoneAttrDevelopManager.singleton.CreateAttr(task.attrDevelopData);
                    onGoingTasks.RemoveAt(i--);
                    onTaskRemoved?.Invoke(task);
                }
            }
        }
    }
}
