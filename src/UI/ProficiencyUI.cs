/*
 * A popup that animates a gain in proficiency for a phone type. It subscribes to onExpAdded and
 * starts hidden. Show pauses the game, shows the old level and progress, and scales in
 * elastically. For each level gained it then fills the bar, bumps the level and base score, shakes
 * them and empties the bar, and finally fills to the new progress. Hide resumes the game and
 * scales out. Update derives the exp text every frame from the bar fill and _currentLevel.
 */
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ProficiencyUI : MonoBehaviour
    {
        public TextMeshProUGUI levelText;
        public TextMeshProUGUI expText;
        public TextMeshProUGUI descText;
        public TextMeshProUGUI baseScoreText;
        public Image progress;
        public TextMeshProUGUI phoneTypeText;

        private int _currentLevel;

        void Start()
        {
            ProficiencyManager.singleton.onExpAdded += Show;
            // The object is hidden after subscribing, so the handler stays registered while it is
            // inactive.
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            ProficiencyManager.singleton.onExpAdded -= Show;
        }

        public void Show(PhoneData phoneData, int oldLevel, float oldProgress, ProficiencyManager.Level level, int addition)
        {
            GameManager.singleton.PauseGame();
            // _currentLevel starts at the old level, so Update's exp text uses the old level's
            // target until the first bump.
            _currentLevel = oldLevel;
            
            // Base score is statAdditionPerLevel*(level-1). For example, 2 per level at level 3
            // gives 4, and level 1 gives 0.
            baseScoreText.text = Util.Loc("phoneTypeBaseScore",
                Util.Loc(phoneData.phoneType.ToString()),
                ProficiencyManager.singleton.statAdditionPerLevel * (_currentLevel - 1));
            
            gameObject.SetActive(true);
            // Starting at 0.8 scale gives the elastic grow to 1 its pop.
            transform.localScale = Vector3.one * 0.8f;
            phoneTypeText.text = LocalizationManager.Localize(phoneData.phoneType.ToString());
            levelText.text = $"{oldLevel}";

            descText.text = string.Format(LocalizationManager.Localize("proficiencyIncrease"), phoneData.phoneName, LocalizationManager.Localize(phoneData.phoneType.ToString()), addition);
            progress.fillAmount = oldProgress;
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                if (oldLevel != level.level)
                {
                    var seq = DOTween.Sequence();
                    // The loop runs once per level gained, so going from 2 to 4 runs it twice.
                    for (int i = 0; i < level.level- oldLevel; i++)
                    {
                        // i1 gives each callback its own index, so the levels shown are old+1 and
                        // then old+2.
                        int i1 = i;
                        seq.Append(progress.DOFillAmount(1, 0.5f).SetEase(Ease.OutQuad)
                            .OnComplete(()=>
                            {
                                levelText.text = $"{oldLevel + i1 + 1}";
                                _currentLevel = oldLevel + i1 + 1;
                                baseScoreText.text = Util.Loc("phoneTypeBaseScore",
                                    Util.Loc(phoneData.phoneType.ToString()),
                                    ProficiencyManager.singleton.statAdditionPerLevel * (_currentLevel - 1));

                            }));
                        seq.Append(levelText.transform.DOShakeScale(0.2f, 1f, 10, 90, true));
                        // Join shakes the base score at the same time as the level text.
                        seq.Join(baseScoreText.transform.DOShakeScale(0.2f, 1f, 10, 90, true));
                        seq.AppendCallback(() =>
                        {
                            // The bar is emptied before the next level's fill or the final fill.
                            progress.fillAmount = 0;
                        });
                        
                    }
                    // After all level-ups, the bar fills to the new level's progress.
                    seq.Append(progress.DOFillAmount(level.progress, 0.5f).SetEase(Ease.OutQuad));
                }
                else
                {
                    // With no level gained, the bar fills directly from the old progress to the
                    // new one.
                    progress.DOFillAmount(level.progress, 0.5f).SetEase(Ease.OutQuad);
                }
            });
        }

        public void Hide()
        {
            // The game resumes at once, while the scale-out still plays.
            GameManager.singleton.ResumeGame();
            transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        void Update()
        {
            int currentLevelTargetAmount = ProficiencyManager.singleton.GetTargetAmountByLevel(_currentLevel);
            // With fill 0.4 and a target of 250 this gives 100, shown as "100/250", so the text
            // counts along with the bar's animation.
            int currentLevelExp = Mathf.RoundToInt(progress.fillAmount * currentLevelTargetAmount);
            expText.text = $"{currentLevelExp}/{currentLevelTargetAmount}";
        }
    }
}
