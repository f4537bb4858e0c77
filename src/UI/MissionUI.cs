/*
 * Shows the current mission's description, progress count and fill bar, and grows or shrinks the
 * claim button as the mission's finished flag changes. Start subscribes to the mission-changed and
 * day-passed events, waits one frame, then runs a first refresh, and OnDestroy removes both
 * handlers. Each passed day redraws the text and animates the button only when its visible state
 * disagrees with isFinished. A mission change punches the panel, hides the button and redraws.
 * Clicking the button while the mission is finished shows the awards and asks the manager for a
 * new mission.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MissionUI : MonoBehaviour
    {
        public Image progress;
        public TextMeshProUGUI description;
        public Button getAwardButton;
        
        IEnumerator Start()
        {
            MissionManager.singleton.onMissionChanged += OnMissionChanged;
            GameManager.singleton.onDayPassed += OnDayPassed;
            // The first refresh runs one frame after subscribing, so it reads mission state as it
            // stands after this frame's Start calls.
            yield return null;
            OnDayPassed();
        }

        void OnDestroy()
        {
            MissionManager.singleton.onMissionChanged -= OnMissionChanged;
            GameManager.singleton.onDayPassed -= OnDayPassed;
        }

        void OnDayPassed()
        {
            // With no mission, neither the text nor the button is touched.
            if (MissionManager.singleton.currentMission == null)
            {
                return;
            }
            RefreshText();
            Mission currentMission = MissionManager.singleton.currentMission;
            // An x scale above zero counts as shown. For example, a scale of 0 with isFinished
            // true starts the grow to one with OutBack, while a matching state does nothing.
            if ((getAwardButton.transform.localScale.x > 0) != currentMission.isFinished)
            {
                // This kill also stops the previous looping shake, because that sequence is
                // targeted at this same transform.
                getAwardButton.transform.DOKill();
                getAwardButton.transform.DOScale(currentMission.isFinished ? Vector3.one : Vector3.zero, 0.2f).SetEase(currentMission.isFinished ? Ease.OutBack : Ease.OutSine);
                // The shake sequence loops without end and runs 0.5 second rotation shakes until a
                // later DOKill on the button transform stops it.
                var seq = DOTween.Sequence();
                seq.SetTarget(getAwardButton.transform);
                seq.SetLoops(-1);
                seq.SetDelay(3f);
                seq.Append(getAwardButton.transform.DOShakeRotation(0.5f, 30, 10, 120));
            }
        }
        
        void RefreshText()
        {
            Mission currentMission = MissionManager.singleton.currentMission;
            description.text = $"{currentMission.description} ({currentMission.currentAmount}/{currentMission.targetAmount})";
            // The float cast avoids integer division, so 3 of 10 gives a fill of 0.3 and not 0.
            progress.fillAmount = (float)currentMission.currentAmount / currentMission.targetAmount;
        }

        void OnMissionChanged()
        {
            // Passing true completes any running punch first, so a quick second change starts from
            // the finished scale.
            transform.DOKill(true);
            transform.DOPunchScale(Vector3.one * 0.3f, 0.2f, 10, 1);
            // The button goes back to zero scale, so the next day's check sees it as hidden and
            // can grow it again once the new mission is finished.
            getAwardButton.transform.DOScale(Vector3.zero, 0.2f);
            RefreshText();
        }

        public void OnGetAwardClicked()
        {
            if (!MissionManager.singleton.currentMission.isFinished)
            {
                return;
            }
            
            // The awards are shown before the mission is replaced.
            GameManager.singleton.rougeAward.ShowAwards(true);
            MissionManager.singleton.RefreshMission();
        }
    }
}
