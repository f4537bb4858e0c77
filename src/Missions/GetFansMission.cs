
/*
 * Mission to gain fans beyond the count at its start. The target is that count plus 500 +
 * difficulty² * 500, so 1000 fans at difficulty 3 need 6500. Only increases re-read the total, and
 * checks stop once the target is met.
 */
namespace Missions
{
    public class GetFansMission : Mission
    {
        public override void StartMission(int difficulty)
        {
            base.StartMission(difficulty);
            targetAmount = GameManager.singleton.fanCnt + 500 + difficulty * difficulty * 500;
            description = Util.Loc("addSpriteFans", targetAmount);
            GameManager.singleton.onFanCntChanged += OnFanCntChanged;
        }

        private void OnFanCntChanged(long val, long delta)
        {
            if (currentAmount >= targetAmount || delta <= 0)
            {
                return;
            }

            currentAmount = GameManager.singleton.fanCnt;
            if (currentAmount >= targetAmount)
            {
                onFinished?.Invoke();
            }
        }
        
        protected override void Finish()
        {
            base.Finish();
            GameManager.singleton.onFanCntChanged -= OnFanCntChanged;
        }
    }
}
