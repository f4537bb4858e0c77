/*
 * Shows the rating screen for a released phone and writes its review. Rate stores the phone and
 * pauses the game, then runs a coroutine that sets each rating item, waits 3.1 seconds and fills
 * the animated text with GenerateReview's result. Close reads the stored phone, so it must come
 * after Rate. A first Close while the text is still animating only finishes the animation. A later
 * Close resumes the game, registers the phone for sale and marks its matching parts known.
 */
using System.Collections;
using System.Text;
using Assets.SimpleLocalization.Scripts;
using UI;
using UnityEngine;

public class RatingManager : SingletonBehaviour<RatingManager>
{
    public GameObject rateUI;
    public RatingItemUI[] ratingItemUis;
    public TextAnimator reviewText;
    private PhoneData _phoneData;

    public void Rate(PhoneData phoneData)
    {
        _phoneData = phoneData;
        rateUI.SetActive(true);
        GameManager.singleton.PauseGame();
        StartCoroutine(StartRating(phoneData));
    }

    public void Close()
    {
        if(reviewText.isComplete == false)
        {
            reviewText.ForceComplete();
            return;
        }
        GameManager.singleton.ResumeGame();
        rateUI.SetActive(false);
        SellCountCalculator.singleton.AddSellingProduct(_phoneData, 0, 1f, 0);
        _phoneData.MarkMatchesPartToKnown();
    }

    WaitForSeconds _waitForSeconds = new WaitForSeconds(2f);

    private IEnumerator StartRating(PhoneData phoneData)
    {
        reviewText.text = string.Empty;
        for (int i = 0; i < ratingItemUis.Length; i ++)
        {
            // Item i gets (i + 1) * 20, so five items receive 20, 40, 60, 80 and 100.
            ratingItemUis[i].Rate(phoneData, (i + 1) * 20);
        }

        yield return new WaitForSeconds(3.1f);
        string reviewStr = GenerateReview(phoneData);
        reviewText.text = reviewStr;
    }

    private string GenerateReview(PhoneData phoneData)
    {
        StringBuilder sb = new StringBuilder();

        var pair = phoneData.GetPhoneTypeMatchParts();

        // Pros
        sb.Append(LocalizationManager.Localize("pros"));
        // costEffect divides the phone's margin by the margin that the cost curve expects. For
        // cost 100, an expected price of 200 and a price of 150, it is 50 / 100 = 0.5, which
        // counts as a low price.
        float costEffect = ((float)phoneData.price - phoneData.cost) / (SellCountCalculator.singleton.costToExpectedPrice.Evaluate(phoneData.cost) - phoneData.cost);
        int currentLength = sb.Length;

        float expectedScore = SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(phoneData.qualityRatio);
        // qualityMultiplier compares the phone's average score with the score expected for its
        // quality ratio. An average of 60 against an expected 40 gives 1.5, which is enough for
        // the high-quality pro.
        float qualityMultiplier = phoneData.averageScore / expectedScore;

        // An empty pair.Value counts as a full match with the phone type, both here and in the
        // overall review.
        if (string.IsNullOrEmpty(pair.Value))
            sb.Append(LocalizationManager.Localize("matchPhoneType"));
        if (qualityMultiplier >= 1.5f)
            sb.Append(LocalizationManager.Localize("highQuality"));
        if (costEffect <= 0.75f)
            sb.Append(LocalizationManager.Localize("lowPrice"));
        if(phoneData.GetSloganMatchRatio() >= 0.85f)
            sb.Append(LocalizationManager.Localize("sloganMatch") +",");

        // currentLength was taken right after the heading. If nothing was added since then, the
        // section reads none. Otherwise the last character is dropped, which for the slogan entry
        // is the comma appended with it.
        if (sb.Length == currentLength)
            sb.Append(LocalizationManager.Localize("none"));
        else
            sb.Remove(sb.Length - 1, 1);

        sb.Append("\n");

        // Cons
        sb.Append(LocalizationManager.Localize("cons"));
        currentLength = sb.Length;
        if(phoneData.GetPhoneTypeMatchRatio() < 0.4f)
            sb.Append(LocalizationManager.Localize("notMatchPhoneType"));
        if (costEffect >= 1.5f)
            sb.Append(LocalizationManager.Localize("highPrice"));
        if (qualityMultiplier < 0.7f)
            sb.Append(LocalizationManager.Localize("poorQuality"));
        // This check reads the phone stored by Rate, which is the same object passed in when
        // StartRating builds the review.
        if(_phoneData.IsTooSimilarWithPreviousPhone())
            sb.Append(Util.Loc("tooSimilar2") + ",");

        if (sb.Length == currentLength)
            sb.Append(LocalizationManager.Localize("none"));
        else
            sb.Remove(sb.Length - 1, 1);

        sb.Append("\n");

        // Overall review
        sb.Append(LocalizationManager.Localize("overallReview"));

        // Three cases come from the match pair. An empty Value means the type is met, and an empty
        // Key means the phone lacks everything. Otherwise pair.Key names what is missing.
        if (string.IsNullOrEmpty(pair.Value))
            sb.Append(string.Format(LocalizationManager.Localize("typeGot"), phoneData.phoneName, LocalizationManager.Localize(phoneData.phoneType.ToString())));
        else if (string.IsNullOrEmpty(pair.Key))
            sb.Append(Util.Loc("typeLacksAll", phoneData.phoneName, Util.Loc(phoneData.phoneType.ToString())));
        else
            sb.Append(string.Format(LocalizationManager.Localize("typeLacks"),
            LocalizationManager.Localize(phoneData.phoneType.ToString()), phoneData.phoneName, pair.Key));

        // Both scores are cast to int and so truncated, meaning 59.8 shows as 59. The quality
        // sentence after this takes the first band met among 2, 1.5, 1.2, 0.7 and 0.5, and
        // otherwise the lowest.
        sb.Append(string.Format(LocalizationManager.Localize("positionedPhone"), PhoneDataManager.singleton.GetQuality(phoneData), (int)SellCountCalculator.singleton.qualityToExpectedScore.Evaluate(phoneData.qualityRatio), phoneData.phoneName, (int)phoneData.averageScore));

        // Review quality
        if (qualityMultiplier >= 2)
            sb.Append(Util.Loc("exceptionalQuality", phoneData.phoneName));
        else if (qualityMultiplier >= 1.5f)
            sb.Append(Util.Loc("qualityExceededExpectations", phoneData.phoneName));
        else if (qualityMultiplier >= 1.2f)
            sb.Append(Util.Loc("qualityAboveAverage", phoneData.phoneName));
        else if (qualityMultiplier >= 0.7f)
            sb.Append(Util.Loc("qualityComparable", phoneData.phoneName));
        else if (qualityMultiplier >= 0.5f)
            sb.Append(Util.Loc("qualitySignificantlyBelow", phoneData.phoneName));
        else
            sb.Append(Util.Loc("veryPoorQuality", phoneData.phoneName));

        // Review price
        sb.Append(Util.Loc("sellingPrice", phoneData.price));
        // Price bands on costEffect are up to 0.3, 0.75, 1.25 and 1.5, and above. The 0.5 from the
        // earlier example lands in the much-cheaper band.
        if (costEffect <= 0.3f)
            sb.Append(LocalizationManager.Localize("unbelievablyCheap"));
        else if (costEffect <= 0.75f)
            sb.Append(LocalizationManager.Localize("muchCheaperThanComparable"));
        else if (costEffect <= 1.25f)
            sb.Append(LocalizationManager.Localize("similarToComparable"));
        else if (costEffect <= 1.5f)
            sb.Append(LocalizationManager.Localize("muchMoreExpensiveThanComparable"));
        else
            sb.Append(LocalizationManager.Localize("soldForSkyHighPrice"));

        // add pros and cons based on cost-effectiveness
        if (costEffect <= 0.75f) // low price
        {
            // The closing verdict crosses the price band with three quality levels: 1.2 or more,
            // below 0.7, and in between. The two cheapest price bands share this branch.
            if (qualityMultiplier >= 1.2f)
                sb.Append(LocalizationManager.Localize("highCost-effectiveness"));
            else if (qualityMultiplier < 0.7f)
                sb.Append(LocalizationManager.Localize("notRecommendedDueToLowQuality"));
            else
                sb.Append(LocalizationManager.Localize("highCostEffectivenessRecommended"));
        }
        else if (costEffect <= 1.25f) // normal price
        {
            if (qualityMultiplier >= 1.2f) // high quality
                sb.Append(LocalizationManager.Localize("reasonablyPricedHighQuality"));
            else if (qualityMultiplier < 0.7f) // low quality
                sb.Append(LocalizationManager.Localize("lowQualityWithoutPriceAdvantage"));
            else
                sb.Append(LocalizationManager.Localize("satisfactoryQualityWithReasonablePrice"));
        }
        else if (costEffect <= 1.5f) // high price
        {
            if (qualityMultiplier >= 1.2f) // high quality
                sb.Append(LocalizationManager.Localize("highPriceWithHighQuality"));
            else if (qualityMultiplier < 0.7f) // low quality
                sb.Append(LocalizationManager.Localize("veryPoorCostEffectiveness"));
            else
                sb.Append(LocalizationManager.Localize("LowCostEffective"));
        }
        else // extremely high price
        {
            if (qualityMultiplier >= 1.2f) // high quality
                sb.Append(LocalizationManager.Localize("HighQualityTooHighPrice"));
            else if (qualityMultiplier < 0.7f) // low quality
                sb.Append(LocalizationManager.Localize("LowQualityHighPrice"));
            else
                sb.Append(LocalizationManager.Localize("notWorthThePrice"));
        }

        return sb.ToString();
    }
}
