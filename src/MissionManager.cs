/*
 * Picks and persists the single active mission from a fixed pool of seven instances. Start waits
 * until at least one employee is hired, then picks a random mission unless Load has already run.
 * RefreshMission starts the chosen mission at currentDifficulty and then raises currentDifficulty
 * by difficultyAddition. Save stores the pool index, progress and difficulty. Load restores them,
 * starting the mission again before overwriting its zeroed progress. Listeners on onMissionChanged
 * are told of each new mission.
 */
using System;
using System.Collections;
using ToolBox.Serialization;
using UnityEngine;

public class MissionManager : SingletonBehaviour<MissionManager>
{
    public Mission currentMission => _currentMission;
    public Action onMissionChanged;
    public int currentDifficulty = 1;
    public int difficultyAddition = 1;

    [Serializable]
    private struct SaveData
    {
        public int missionIndex;
        public long currentAmount;
        public int difficulty;
    }

    private Mission[] _missions =
    {
        new Missions.RdMission(),
        new Missions.EmployeesMission(),
        new Missions.SalesMission(),
        new Missions.EarnMoneyMission(),
        new Missions.GetFansMission(),
        new Missions.EmpCntMission(),
        new Missions.DecorationsMission()
    };

    private Mission _currentMission;
    private int _missionIndex;

    private bool _loaded;

    // Start is called before the first frame update
    private IEnumerator Start()
    {
        yield return new WaitUntil(() => EmployeeManager.singleton.hiredEmployees.Count > 0);
        if (_loaded)
            yield break;
        RefreshMission();
    }

    public void Save()
    {
        DataSerializer.Save("mission", new SaveData()
        {
            currentAmount = currentMission.currentAmount,
            difficulty = currentDifficulty,
            missionIndex = _missionIndex,
        });
    }

    public void Load()
    {
        var data = DataSerializer.Load("mission", new SaveData());
        currentDifficulty = data.difficulty;
        _missionIndex = data.missionIndex;
        _currentMission = _missions[_missionIndex];
        // The saved difficulty was already raised after the mission began, so one is subtracted;
        // e.g. started at 3 with an addition of 1, saved as 4, restarted at 3.
        _currentMission.StartMission(currentDifficulty - 1);
        _currentMission.currentAmount = data.currentAmount;

        onMissionChanged?.Invoke();
        _loaded = true;
    }

    private void OnDestroy()
    {
    }

    public void RefreshMission()
    {
        int index = UnityEngine.Random.Range(0, _missions.Length);
        _missionIndex = index;
        _currentMission = _missions[index];
        _currentMission.StartMission(currentDifficulty);
        currentDifficulty += difficultyAddition;

        onMissionChanged?.Invoke();
    }
}
