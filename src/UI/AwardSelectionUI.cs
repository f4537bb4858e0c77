/*
 * Shows a row of reward choices taken from RougeLikeManager's award pool. It reuses the
 * AwardItemUI children under container and instantiates the prefab only when there are more awards
 * than children. When isAward is set, ShowAwards pauses the game once, plays a sound and scales
 * the panel in, and Hide resumes through the same _paused flag, so a resume only follows a pause
 * this panel made. Refresh spends one refresh token and reshows the offers through the game
 * manager's award object. The refresh button stays interactable only while tokens remain.
 */
using System.Collections.Generic;
using Beans;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class AwardSelectionUI : MonoBehaviour
    {
        public int awardCnt = 3;
        /// <summary>
        /// Records whether this panel paused the game, so repeated ShowAwards calls pause only once
        /// and Hide resumes only a pause it made itself.
        /// </summary>
        private bool _paused;
        public System.Action onAwardShowed;
        public List<AwardItem> awardItems = new();
        public bool isAward;
        public bool multiSelection;

        public AwardItemUI awardItemUIPrefab;
        public Transform container;

        public Color[] colorByQuality;
        public Button refreshButton;

        /// <summary>
        /// Expects the child at index to exist and to carry an AwardItemUI; GetChild throws for an
        /// index at or past childCount.
        /// </summary>
        public AwardItemUI GetItemUI(int index)
        {
            return container.GetChild(index).GetComponent<AwardItemUI>();
        }

        /// <summary>
        /// Replaces awardItems with new AwardItem copies of pool entries looked up by id, then
        /// initializes the matching children with the parallel awardData value. awardData needs at
        /// least as many entries as itemIds, and container needs at least as many children.
        /// </summary>
        public void SetAwards(List<int> itemIds, List<int> awardData)
        {
            awardItems.Clear();
            foreach (int itemId in itemIds)
                awardItems.Add(new AwardItem(RougeLikeManager.singleton.awardItems[itemId]));
            for (int i = 0; i < awardItems.Count; i++)
            {
                var ui = GetItemUI(i);
                ui.gameObject.SetActive(true);
                ui.Init(awardItems[i], this, awardData[i]);
            }
        }

        private void OnEnable()
        {
            refreshButton.interactable = GameManager.singleton.refreshTokens > 0;
            RefreshPrice();
        }

        private void Update()
        {
            // Rechecked every frame so the button follows token changes made while the panel is
            // shown.
            refreshButton.interactable = GameManager.singleton.refreshTokens > 0;
        }

        private void OnDisable()
        {
        }

        public void Refresh()
        {
            // With no tokens left the call does nothing, so the count never goes below zero here.
            if (GameManager.singleton.refreshTokens <= 0) return;
            GameManager.singleton.refreshTokens--;
            GameManager.singleton.rougeAward.ShowAwards();
        }

        /// <summary>
        /// With shuffle false, the current awardItems are kept and existing children are only
        /// reactivated, not re-initialized. Only children created in this call are initialized in
        /// that case.
        /// </summary>
        public void ShowAwards(bool shuffle = true, float luck = 1)
        {
            refreshButton.interactable = GameManager.singleton.refreshTokens > 0;
            if (isAward)
            {
                if (!_paused)
                {
                    GameManager.singleton.PauseGame();
                    _paused = true;
                }

                Util.Play(SoundEffectsManager.singleton.award);

                gameObject.SetActive(true);
                transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
            }

            // SelectAwards gets awardItems by ref and may refill or replace it; the loop below
            // sizes the UI from whatever count results.
            if (shuffle) RougeLikeManager.singleton.SelectAwards(ref awardItems, awardCnt, luck, isAward);
            for (int i = 0; i < awardItems.Count; i++)
                if (container.childCount <= i)
                    Instantiate(awardItemUIPrefab, container).Init(awardItems[i], this);
                else
                {
                    var ui = container.GetChild(i).GetComponent<AwardItemUI>();
                    ui.gameObject.SetActive(true);
                    if (shuffle) ui.Init(awardItems[i], this);
                }

            // Listeners are notified only after a fresh shuffle with luck at most 1; for example,
            // luck 1.5 shows the awards without invoking onAwardShowed.
            if (shuffle && luck <= 1) onAwardShowed?.Invoke();
        }

        public void Hide()
        {
            if (isAward)
            {
                if (_paused)
                {
                    _paused = false;
                    GameManager.singleton.ResumeGame();
                }

                // The object is deactivated only when the 0.2 s shrink tween completes, so the
                // panel stays visible while it animates out.
                transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.OutSine).OnComplete(
                    () => { gameObject.SetActive(false); }
                );
                UIManager.singleton.ClearShowing();
            }

            // Multi-selection panels are switched off through UIManager; the activeSelf check
            // skips panels that are already hidden.
            if (multiSelection && gameObject.activeSelf)
                UIManager.singleton.Switch(gameObject, false);
        }

        /// <summary>
        /// The multiplier is sampled once from the salesman curve at the tier-0 price, and that
        /// same value scales every tier. For example, 1.2 turns 100 into 120, and the long cast
        /// truncates fractions. Every child then re-reads its price.
        /// </summary>
        public void UpdatePrice()
        {
            var multiplier = SalesmanManager.singleton.shuffleMultiplierByPrice.Evaluate(
                RougeLikeManager.singleton.priceByRarity[0]);
            for (int i = 0; i < RougeLikeManager.singleton.priceByRarity.Length; i++)
                RougeLikeManager.singleton.priceByRarity[i] =
                    (long)(RougeLikeManager.singleton.priceByRarity[i] * multiplier);

            for (int i = 0; i < container.childCount; i++)
                GetItemUI(i).RefreshPrice();
        }

        public void RefreshPrice()
        {
            for (int i = 0; i < container.childCount; i++)
                GetItemUI(i).RefreshPrice();
        }
    }
}
