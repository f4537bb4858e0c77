/*
 * Mission to raise the summed ability of all hired employees. The total at the start sets a
 * baseline, and the target sits a few points above it. The sum is recalculated once per in-game
 * day until it reaches the target.
 */
using System.Linq;
using Office;

namespace Missions
{
    public class EmployeesMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);
            foreach (Employee employee in EmployeeManager.singleton.hiredEmployees)
            {
                currentAmount += employee.employeeData.ability;
            }

            // Totals under 25 are raised to 25, so at difficulty 0 or more the target is never
            // below 30.
            if (currentAmount < 25)
            {
                currentAmount = 25;
            }

            // A total of 40 at difficulty 10 gives 40 + 5 + 2 = 47, because integer division drops
            // the remainder.
            targetAmount = currentAmount + 5 + (difficulty / 4);

            description = Util.Loc("totalEmployeeAbilityReached", targetAmount);

            GameManager.singleton.onDayPassed += OnDayPassed;
        }

        private void OnDayPassed()
        {
            if (currentAmount >= targetAmount)
            {
                return;
            }

            currentAmount = EmployeeManager.singleton.hiredEmployees.Sum(x => x.employeeData.ability);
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

        private void OnEmployeeHired(EmployeeData employeeData)
        {
            currentAmount += employeeData.ability;
        }

        private void OnEmployeeFired(EmployeeData employeeData)
        {
            currentAmount -= employeeData.ability;
        }
    }
}
