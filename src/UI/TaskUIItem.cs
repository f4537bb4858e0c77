/*
 * Progress card for one development task. Init binds the task and sets the cached scores and fill
 * bars to zero. FixedUpdate compares the phone's three live scores with that cache; for each one
 * that changed, it tweens the bar towards score/target and punches the label. UpdateProgress
 * tweens the overall bar. UpdateScore() writes the three score texts directly.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Fields are listed below.
    /// </summary>
    public class TaskUIItem : MonoBehaviour
    {
        public TaskData task;
        /// <summary>
        /// Cache ordered hardware, software, appearance; the same index selects targetScores and
        /// ratioImages.
        /// </summary>
        private int[] _scores = new int[3];
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI hardwareScore;
        public TextMeshProUGUI appearanceScore;
        public TextMeshProUGUI softwareScore;
        public Image[] ratioImages;
        public Image progress;
        public TextMeshProUGUI progressText;

        public void Init(TaskData vTaskData)
        {
            task = vTaskData;
            nameText.text = vTaskData.phoneData.phoneName;
            progress.fillAmount = 0;
            _scores[0] = _scores[1] = _scores[2] = 0;
            ratioImages[0].fillAmount = ratioImages[1].fillAmount = ratioImages[2].fillAmount = 0;
        }

        public void UpdateProgress()
        {
            progress.DOKill();
            progress.DOFillAmount(task.progress, 0.3f).SetEase(Ease.OutCirc);
            // Progress runs from 0 to 1 and is shown as a whole percent; for example, 0.456 shows
            // as 46%.
            progressText.text = $"{(task.progress * 100):0}%";
        }

        public void UpdateScore()
        {
            hardwareScore.text = task.phoneData.hardwareScore.ToString();
            appearanceScore.text = task.phoneData.appearanceScore.ToString();
            softwareScore.text = task.phoneData.softwareScore.ToString();
        }

        private void UpdateScore(TextMeshProUGUI text, int index)
        {
            ratioImages[index].DOKill();
            // The fill is the score divided by its target; for example, 30 of 120 fills a quarter.
            ratioImages[index].DOFillAmount(((float) _scores[index] / task.targetScores[index]), 0.2f)
                .SetEase(Ease.OutCirc);
            text.text = _scores[index].ToString();
            // Resets the scale before punching, so a new punch does not start from a scale left by
            // an interrupted one.
            text.transform.localScale = Vector3.one;
            text.transform.DOKill();
            text.transform.DOPunchScale(Vector3.one, 0.2f);
        }

        private void FixedUpdate()
        {
            // Nothing is tracked until Init has assigned a task.
            if (task == null) return;
            if (task.phoneData.hardwareScore != _scores[0])
            {
                _scores[0] = task.phoneData.hardwareScore;
                UpdateScore(hardwareScore, 0);
            }

            if (task.phoneData.softwareScore != _scores[1])
            {
                _scores[1] = task.phoneData.softwareScore;
                UpdateScore(softwareScore, 1);
            }

            if (task.phoneData.appearanceScore != _scores[2])
            {
                _scores[2] = task.phoneData.appearanceScore;
                UpdateScore(appearanceScore, 2);
            }
        }
    }
}
