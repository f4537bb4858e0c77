/*
 * Mission to release one phone whose average score reaches 5 + 3 * difficulty, so difficulty 4
 * needs 17. Progress is 0 of 1 until such a phone appears.
 */
using Assets.SimpleLocalization.Scripts;

namespace Missions
{
    /// <summary>
    ///     Developing
    /// </summary>
    public class RdMission : Mission
    {
        public int scoreLimit;

        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);
            currentAmount = 0;
            targetAmount = 1;
            scoreLimit = 5 + (difficulty * 3);

            description = Util.Loc("averageQualityPhoneDeveloped", scoreLimit);
            SellCountCalculator.singleton.onSellingProductAdded += OnSellingProductAdded;
        }

        private void OnSellingProductAdded(SellingProduct selling)
        {
            // Only products added for sale after the mission starts are tested, and each one that
            // qualifies raises onFinished.
            if (selling.phoneData.averageScore >= scoreLimit)
            {
                currentAmount = 1;
                onFinished?.Invoke();
            }
        }

        protected override void Finish()
        {
            base.Finish();
            SellCountCalculator.singleton.onSellingProductAdded -= OnSellingProductAdded;
        }
    }
}
