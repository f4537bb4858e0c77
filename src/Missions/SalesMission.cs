/*
 * Mission to sell a number of units, summed across all phones sold after it starts. Every sale
 * reported after the target is reached raises onFinished again.
 */
using Office;

namespace Missions
{
    public class SalesMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);
            // Difficulty 3 gives 100 + 9 * 100 = 1000 units.
            targetAmount = 100 + difficulty * difficulty * 100;
            description = Util.Loc("sellUnitsOfPhone", targetAmount);
            SellCountCalculator.singleton.onPhoneSold += OnPhoneSold;
        }

        private void OnPhoneSold(PhoneData phoneData, int count)
        {
            currentAmount += count;
            if (currentAmount >= targetAmount)
            {
                onFinished?.Invoke();
            }
        }

        protected override void Finish()
        {
            base.Finish();
            SellCountCalculator.singleton.onPhoneSold -= OnPhoneSold;
        }
    }
}
