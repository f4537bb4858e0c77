/*
 * Rates a phone on one of its three scores and shows the result. A coroutine first flashes random
 * numbers with a hit sound, one every 0.05 s. It then builds a 0–100 score from the phone's data,
 * the inspector curves and the shared calculators, and adds the score to the phone's running sum.
 * Finally it shows the number, a localized verdict and a punch animation. rateScoreIndex 1 picks
 * software, 2 picks appearance and any other value picks hardware; the same index selects the
 * phone type's score weight. The verdict table is built in Awake, so Awake must run before a
 * rating finishes.
 */
using System.Collections;
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace UI
{
    public class RatingItemUI : MonoBehaviour
    {
        public int rateScoreIndex;
        public AnimationCurve phoneScoreDiffRatioToScoreRatio;
        public AnimationCurve qualityToHighestScore;
        public AnimationCurve priceRatioToScoreDelta;
        public TextMeshProUGUI scoreText;
        public TextMeshProUGUI judgeText;
        public int randomRange;
        private readonly WaitForSeconds _waitForSeconds = new WaitForSeconds(0.05f);
        private string[] _scoreToJudge;

        private void Awake()
        {
            // Ten verdicts ordered from worst to best; StartRating turns the final score into an
            // index into this array.
            _scoreToJudge = new string[]
            {
                LocalizationManager.Localize("beyondRedemption"),
                LocalizationManager.Localize("extremelyPoor"),
                LocalizationManager.Localize("veryBad"),
                LocalizationManager.Localize("notGood"),
                LocalizationManager.Localize("average"),
                LocalizationManager.Localize("decent"),
                LocalizationManager.Localize("veryGood"),
                LocalizationManager.Localize("excellent"),
                LocalizationManager.Localize("outstanding"),
                LocalizationManager.Localize("artPiece")
            };
        }

        public void Rate(PhoneData phoneData, int delay)
        {
            // Clears the old verdict at once, so it does not stay visible while the random numbers
            // flicker.
            judgeText.text = string.Empty;
            StartCoroutine(StartRating(phoneData, delay));
        }

        private IEnumerator StartRating(PhoneData phoneData, int delay)
        {
            // delay counts 0.05 s waits, not seconds; for example, delay 20 gives about one second
            // of flicker.
            for (var i = 0; i < delay; i++)
            {
                SoundEffectsManager.singleton.hit.Play(Random.Range(0.8f, 1.2f));
                scoreText.text = $"{Random.Range(1, 100)}";
                yield return _waitForSeconds;
            }
		
            var expectedScore = SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(phoneData.qualityRatio);
            var scoreMoreThenNormalBasedOnQuality = phoneData.hardwareScore;
            if (rateScoreIndex == 1)
                scoreMoreThenNormalBasedOnQuality = phoneData.softwareScore;
            if (rateScoreIndex == 2)
                scoreMoreThenNormalBasedOnQuality = phoneData.appearanceScore;
            // The ratio compares the chosen score with the score expected for this quality, scaled
            // by the phone type's weight for this score; a value of 1 means the score is exactly
            // as expected.
            var scoreDiffRatio = scoreMoreThenNormalBasedOnQuality / (PhoneDataManager.singleton.phoneTypeData[(int) phoneData.phoneType].scoreWeight[rateScoreIndex] * expectedScore);
            var maxScore = qualityToHighestScore.Evaluate(phoneData.qualityRatio);
            // The curve maps the ratio to a 0–1 fraction of 100; for example, if the curve gives
            // 0.7, the base score is 70.
            var score = Mathf.RoundToInt(phoneScoreDiffRatioToScoreRatio.Evaluate(scoreDiffRatio) * 100);
            // Compares the price with the price expected for the phone's cost, and the curve turns
            // that ratio into points added or removed.
            score += Mathf.RoundToInt(priceRatioToScoreDelta.Evaluate(phoneData.price / SellCountCalculator.singleton.costToExpectedPrice.Evaluate(phoneData.cost)));
            // A type match of 0.5 adds nothing, 1 adds 10 and 0 subtracts 10.
            score += Mathf.RoundToInt((phoneData.GetPhoneTypeMatchRatio() - 0.5f) * 20);
            if (phoneData.GetSloganMatchRatio() >= 0.85) score += 5;
            // The integer Random.Range excludes its upper bound, so the noise runs from
            // -randomRange to randomRange-1.
            score += Random.Range(-randomRange, randomRange);
            // Quality caps the score at 100 times maxScore; the next line also caps it at 100.
            score = Mathf.Clamp(score, 0, (int)(100 * maxScore));
            score = Mathf.Clamp(score, 0, 100);

            phoneData.rateScoreSum += score;
            // Uses integer division: scores 0–19 map to verdict 0, 25 to 1, 95 to 8 and 100 to 9.
            var index = Mathf.Clamp(((score - 10) / 10), 0, 9);
            judgeText.text = _scoreToJudge[index];
            scoreText.text = $"{score}";
            scoreText.transform.parent.DOPunchScale(Vector3.one * 0.2f, 0.2f, 10, 1f);
        }
    }
}
