/*
 * Once per in-game day, may send a fan letter for each product published exactly ten days earlier
 * that has sold at least once. The letter suggests a part taken from the phone's type-match parts.
 * Closing the letter opens a dialog, and confirming that dialog adds fanAdd fans. The handler is
 * hooked to GameManager.onDayPassed in Start and unhooked in OnDestroy.
 */
using System;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;

public class FansLetterManager : MonoBehaviour
{
    /// <summary>
    /// Maps a phone's average rating to the chance of a letter, which is compared against
    /// Random.value.
    /// </summary>
    public AnimationCurve letterPoss;
    public int fanAdd = 500;
    /// <summary>
    /// Number of letter templates; the localization keys run from fanLetter1 to fanLetterN.
    /// </summary>
    public int letterCnt = 3;
    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        // No letter is sent on any day while the phone gallery holds no phone parameters.
        if (PhoneGalleryManager.singleton.phoneParams.Count <= 0) return;
        foreach (SellingProduct product in SellCountCalculator.singleton.sellingProducts)
        {
            // TimeSpan.Days counts whole days, so each product passes this check on one day only.
            // With a curve value of 0.3, the letter is sent when Random.value is at most 0.3.
            if ((GameManager.singleton.currentTime - product.phoneData.publishTime).Days == 10 && product.currentSoldCnt > 0 && UnityEngine.Random.value <= letterPoss.Evaluate(product.phoneData.averageRate))
            {
                string advice = product.phoneData.GetPhoneTypeMatchParts().Value;
                string fullAdvice = "";
                // With no matching parts, the letter names only the phone type. Otherwise one
                // comma-separated part is picked at random, so "a,b,c" gives one of three.
                if (string.IsNullOrEmpty(advice))
                {
                    fullAdvice = Util.Loc("fanAdvice2", Util.Loc(product.phoneData.phoneType.ToString()));
                }
                else
                {
                    string randomPart = Util.GetRandomElement(advice.Split(','));
                    fullAdvice = Util.Loc("fanAdvice", randomPart, Util.Loc(product.phoneData.phoneType.ToString()));
                }

                // Integer Random.Range excludes its maximum, so letterIndex runs from 0 to
                // letterCnt-1 and the key suffix from 1 to letterCnt.
                var letterIndex = UnityEngine.Random.Range(0, letterCnt);
                // Fans are added only in the dialog's ok callback, and that dialog opens only from
                // the letter's own callback.
                FansLetter.singleton.Show(Util.Loc(string.Format("fanLetter{0}", letterIndex + 1), product.phoneData.phoneName, fullAdvice),
                    () => Dialog.singleton.Show(LocalizationManager.Localize("hint"),
                        string.Format(LocalizationManager.Localize("loveNewPhone"),
                            fanAdd),
                        LocalizationManager.Localize("ok"),
                        () => { GameManager.singleton.fanCnt += fanAdd; }));
            }
        }
    }
}
