/*
 * Mission to own more non-desk furniture than at its start. The target adds difficulty/20 + 1 to
 * the current count, so 10 items at difficulty 45 give 13. The count is re-read once per in-game
 * day.
 */
using Office;

namespace Missions
{
    public class DecorationsMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);

            targetAmount = OfficeFurnitureManager.singleton.furnitures.Count + difficulty / 20 + 1;
            description = Util.Loc("decorationMission", targetAmount);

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

            currentAmount = OfficeFurnitureManager.singleton.furnitures.Count;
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
