/*
 * Mission to earn a set amount of money after it starts; spending never lowers the progress.
 */
using Beans;
using Office;

namespace Missions
{
    public class EarnMoneyMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);

            // Difficulty 2 gives 10000 + 4 * 30000 = 130000.
            targetAmount = 10000 + (difficulty * difficulty * 30000);
            description = Util.Loc("earnMoney", targetAmount);
            GameManager.singleton.onMoneyChanged += OnMoneyChanged;
        }

        private void OnMoneyChanged(long val, long delta)
        {
            // Each gain adds its delta, and every gain after the target is reached raises
            // onFinished again.
            if (delta > 0)
            {
                currentAmount += delta;
                if (currentAmount >= targetAmount)
                {
                    onFinished?.Invoke();
                }
            }
        }

        protected override void Finish()
        {
            base.Finish();
            GameManager.singleton.onMoneyChanged -= OnMoneyChanged;
        }
    }
}
