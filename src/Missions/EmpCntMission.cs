/*
 * Mission to grow the headcount. The target is the hired count at the start plus difficulty/20 +
 * 1, so 5 employees at difficulty 20 need 7. Progress is the count re-read each in-game day, so
 * firing staff lowers it.
 */
using Assets.SimpleLocalization.Scripts;
using Office;
using UnityEngine;

namespace Missions
{
    public class EmpCntMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);

            targetAmount = EmployeeManager.singleton.hiredEmployees.Count + difficulty / 20 + 1;
            description = Util.Loc("empCntMission", targetAmount);

            GameManager.singleton.onDayPassed += OnDayPassed;
        }

        private void OnDayPassed()
        {
            // Once the target is met this returns early, so onFinished fires at most once from
            // here.
            if (currentAmount >= targetAmount)
            {
                return;
            }

            currentAmount = EmployeeManager.singleton.hiredEmployees.Count;
            if (currentAmount >= targetAmount)
            {
                onFinished?.Invoke();
            }
        }

        protected override void Finish()
        {
            base.Finish();

            GameManager.singleton.onDayPassed -= OnDayPassed;
        }
    }
}
