/*
 * Simulates day-by-day sales of released phones. AddSellingProduct runs PredictTotalSell, which
 * fills totalSellCntByDiscount for discount levels 1 to 10 from fan and general-user demand,
 * capped by a per-type market limit. Each day OnDayPassed spreads the total for the current
 * discount over sellDays using sellRatioByDay divided by _area. It adds the day's profit to
 * GameManager money and turns part of the units sold into fans, capped per phone type.
 * isProductAdvertised is a parallel list that must stay index-aligned with sellingProducts, and
 * Save/Load persist both lists plus the per-type fan additions through DataSerializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Beans;
using Assets.SimpleLocalization.Scripts;
using ScriptableObjects;
using ToolBox.Serialization;
using UnityEngine;
using UnityEngine.Serialization;

public class SellCountCalculator : SingletonBehaviour<SellCountCalculator>
{
    /// <summary>
    /// Both the predicted total and each day's count are multiplied by a random value in [1 -
    /// randomFactor, 1 + randomFactor]; 0.1 gives ±10%.
    /// </summary>
    public float randomFactor = 0.1f;
    /// <summary>
    /// Length of the sales window. A product is stopped once its soldDays reaches this. Change it
    /// through ChangeSellDays so _area is recomputed.
    /// </summary>
    public int sellDays = 70;
    public ContinentData continentData;
    public float baseMaximumSellCount;
    public float baseMaximumFanAddition;
    /// <summary>
    /// Entry i belongs to sellingProducts[i]. Adding, loading and removing touch both lists so
    /// their indices stay matched.
    /// </summary>
    public List<bool> isProductAdvertised = new List<bool>();
    public List<SellingProduct> sellingProducts = new List<SellingProduct>();
    /// <summary>
    /// Multiplier applied in PredictTotalSellByUserCnt when the phone is too similar to the
    /// previous one; otherwise that factor is 1.
    /// </summary>
    public float tooSimilarToSellRatio = 0.2f;
    public float exceedPriceRangeToSellRatio = 0.2f;
    /// <summary>
    /// Applied to every predicted total when price minus cost is 30 or less; highEndMulti applies
    /// when qualityRatio is at least 0.8, and both can apply together.
    /// </summary>
    public float smallProfitMulti = 1f;
    public float highEndMulti = 1f;

    public Action<PhoneData, int> onPhoneSold;
    public Action<SellingProduct> onSellingProductAdded;
    public Action<SellingProduct> onSellingProductFinished;
    public Action<SellingProduct> onProductAdvertised;
    public AnimationCurve priceToUserCntRatio;
    public AnimationCurve sellRatioByDay;
    public AnimationCurve userCntByDay;
    public AnimationCurve scoreDiffToSellRatio;
    public AnimationCurve qualityToExpectedScore;
    public AnimationCurve costToExpectedPrice;
    public AnimationCurve priceRatioToSellRatio;
    public AnimationCurve marketPrefMatchRatioToSellRatio;
    public AnimationCurve addFanRatioByPriceRatio;
    public AnimationCurve addFanRatioByScoreRatio;
    public AnimationCurve addFanRatioByFanCnt;
    public AnimationCurve scoreVarianceToSellRatio;
    public AnimationCurve fanBuyAdditionByFanCnt;
    public AnimationCurve rankByProfit;
    public AnimationCurve sloganRatioToSellRatio;
    public AnimationCurve typeMatchRatioToSellRatio;

    /// <summary>
    /// Market share per PhoneType, indexed by (int)PhoneType. SetupContinentInfo overwrites it with
    /// the continent's ratios normalized to sum to 1.
    /// </summary>
    [Range(0,1)]
    public float[] typeToSellRatio;
    [FormerlySerializedAs("publicityToSellRatio")] public AnimationCurve publicityToUserRatio;

    /// <summary>
    /// Multiplied by userCntByDay at the current day count to give the number of non-fan users
    /// exposed to a new product.
    /// </summary>
    public float baseUserExposeMultiplier = 100000;

    public SellingProduct debugProduct;
    /// <summary>
    /// Sum of sellRatioByDay sampled at i/sellDays for i = 0..sellDays-1. Dividing a day's curve
    /// value by it makes the daily shares add up to about 1 over the window.
    /// </summary>
    private float _area = 0;
    /// <summary>
    /// Fans gained so far per phone type. It caps further fan gain, feeds GetMarketShare, and
    /// decays by 0.1% a day.
    /// </summary>
    private long[] _currentFanAdditionByPhoneType;

    /// <summary>
    /// Reads the saved continent index on every access.
    /// </summary>
    public ContinentData.ContinentInfo currentContinent =>
        continentData.allContinentData[DataSerializer.Load<int>("continentIndex")];

    /// <summary>
    /// Fans gained for the type divided by that type's fan cap. For example, 5,000 gained against a
    /// cap of 10,000 × 0.5 gives 1, which makes the (1 - share) factor in AddFanBySellCnt zero.
    /// </summary>
    public float GetMarketShare(PhoneType phoneType)
    {
        return _currentFanAdditionByPhoneType[(int)phoneType] / (baseMaximumFanAddition * typeToSellRatio[(int)phoneType]);
    }
    
    /// <summary>
    /// Adds the flag and the product together, stamps the publish time, and predicts totals before
    /// listeners fire, so they see filled totals. The publicity expense is deducted from money
    /// right away.
    /// </summary>
    public SellingProduct AddSellingProduct(PhoneData phoneData, int publicityExpense, float discount, int discountDays)
    {
        isProductAdvertised.Add(false);
        sellingProducts.Add(new SellingProduct
        {
            phoneData = phoneData, publicityExpense = publicityExpense, discount = discount, discountDays = discountDays
        });
        phoneData.publishTime = GameManager.singleton.currentTime;
        PredictTotalSell(sellingProducts.Last());
        GameManager.singleton.currentMoney -= publicityExpense;
        onSellingProductAdded?.Invoke(sellingProducts.Last());

        // sellingProducts[Count-2] is the entry added just before this one, named in the hint
        // beside the new phone.
        if(sellingProducts.Last().phoneData.IsTooSimilarWithPreviousPhone())
            Dialog.singleton.Show(Util.Loc("hint"), Util.Loc("tooSimilar", sellingProducts.Last().phoneData.phoneName, sellingProducts[sellingProducts.Count-2].phoneData.phoneName, sellingProducts.Last().phoneData.phoneName), Util.Loc("Noted"));
        return sellingProducts.Last();
    }

    public void Save()
    {
        DataSerializer.Save("sellingProduct", sellingProducts);
        DataSerializer.Save("currentFanAdditionByPhoneType", _currentFanAdditionByPhoneType);
        DataSerializer.Save("isProductAdvertised", isProductAdvertised);
    }

    /// <summary>
    /// Fan additions keep the current array when the key is absent, and products default to an
    /// empty list. Without saved flags, one false is appended per product. Then
    /// onSellingProductAdded is raised for each restored product so listeners rebuild as on a fresh
    /// add.
    /// </summary>
    public void Load()
    {
        _currentFanAdditionByPhoneType = DataSerializer.Load("currentFanAdditionByPhoneType", _currentFanAdditionByPhoneType);
        sellingProducts = DataSerializer.Load<List<SellingProduct>>("sellingProduct") ?? new List<SellingProduct>();
        if(DataSerializer.HasKey("isProductAdvertised"))
        {
            isProductAdvertised = DataSerializer.Load<List<bool>>("isProductAdvertised");
        }
        else
        {
            for (int i = 0; i < sellingProducts.Count; i++)
            {
                isProductAdvertised.Add(false);
            }
        }

        foreach (var sellingProduct in sellingProducts)
        {
            onSellingProductAdded?.Invoke(sellingProduct);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // One slot per PhoneType value, so (int)PhoneType indexes it directly; it also serves as
        // Load's default.
        _currentFanAdditionByPhoneType = new long[Enum.GetValues(typeof(PhoneType)).Length];
    }

    /// <summary>
    /// Subscribes to day ticks, computes _area for the current sellDays, and applies continent
    /// scaling only when a continent index has been saved.
    /// </summary>
    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
        for (int i = 0; i < sellDays; i++)
        {
            _area += sellRatioByDay.Evaluate((float)i / sellDays);
        }

        if (DataSerializer.HasKey("continentIndex"))
        {
            SetupContinentInfo();
        }
    }

    /// <summary>
    /// Products already selling keep their soldDays, so their position on the curve (soldDays /
    /// sellDays) shifts to the new window.
    /// </summary>
    public void ChangeSellDays(int newSellDays)
    {
        sellDays = newSellDays;
        _area = 0;
        for (int i = 0; i < sellDays; i++)
        {
            _area += sellRatioByDay.Evaluate((float)i / sellDays);
        }
    }

    /// <summary>
    /// Normalizes the market ratios, e.g. [2,1,1] becomes [0.5,0.25,0.25]. The three base values
    /// are multiplied in place, so each call compounds the scaling.
    /// </summary>
    private void SetupContinentInfo()
    {
        var info = continentData.allContinentData[DataSerializer.Load<int>("continentIndex")];
        var totalRatio = info.phoneTypeMarketRatios.Sum();
        for (int i = 0; i < info.phoneTypeMarketRatios.Length; i++)
        {
            typeToSellRatio[i] = info.phoneTypeMarketRatios[i] / totalRatio;
        }

        baseUserExposeMultiplier *= info.marketSizeRatio;
        baseMaximumSellCount *= info.marketSizeRatio;
        baseMaximumFanAddition *= info.marketSizeRatio;
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    /// <summary>
    /// Stops at most one finished product per day. StopSelling only opens dialogs; the product
    /// leaves the list after the player confirms the ranking dialog, so until then it still goes
    /// through CalculateSellPerDay.
    /// </summary>
    private void OnDayPassed()
    {
        SellingProduct selling = null;
        for (int i = 0; i < sellingProducts.Count; i++)
        {
            if (sellingProducts[i].soldDays >= sellDays)
            {
                selling = sellingProducts[i];
                break;
            }
        }
        
        if (selling != null) StopSelling(selling);
        
        foreach (var product in sellingProducts)
        {
            CalculateSellPerDay(product);
        }

        // Each positive entry loses floor(0.1%) a day, e.g. 12,345 loses 12; values under 1,000
        // lose nothing.
        for (int i = 0; i < _currentFanAdditionByPhoneType.Length; i++)
        {
            if (_currentFanAdditionByPhoneType[i] > 0)
            {
                _currentFanAdditionByPhoneType[i] -= Mathf.FloorToInt(_currentFanAdditionByPhoneType[i] * 0.001f);
                if (_currentFanAdditionByPhoneType[i] < 0) _currentFanAdditionByPhoneType[i] = 0;
            }
        }
    }

    public void StopSelling(SellingProduct sellingProduct)
    {
        // Profit net of research cost that is zero or negative is worded as a loss.
        var recordString = sellingProduct.totalProfit - sellingProduct.phoneData.researchCost <= 0
            ? LocalizationManager.Localize("lossGet")
            : LocalizationManager.Localize("profitEarned");
        onSellingProductFinished?.Invoke(sellingProduct);
        Dialog.singleton.Show(LocalizationManager.Localize("summary"),
            string.Format(LocalizationManager.Localize("SellComplete"), sellingProduct.phoneData.phoneName) +
            string.Format(LocalizationManager.Localize("soldCount"), sellingProduct.currentSoldCnt) +
            string.Format(LocalizationManager.Localize("Totalprofit"), sellingProduct.totalProfit) + 
            string.Format(LocalizationManager.Localize("minusResearchCost"), sellingProduct.phoneData.researchCost) + 
            String.Format(LocalizationManager.Localize("ProfitOrLoss"), recordString,
                sellingProduct.totalProfit - sellingProduct.phoneData.researchCost) +
            LocalizationManager.Localize("salesRank"), LocalizationManager.Localize("checkRank"), () =>
            {
                // The curve maps net profit to a rank. Above 25 means not ranked; 10–25, 4–9, 2–3
                // and 1 or lower each get their own message.
                var rank = Mathf.FloorToInt(rankByProfit.Evaluate(sellingProduct.totalProfit - sellingProduct.phoneData.researchCost));
                StringBuilder stringBuilder = new StringBuilder();

                stringBuilder.Append(rank <= 25
                    ? Util.Loc("rankNum", rank)
                    : LocalizationManager.Localize("notRanked"));

                if (rank > 25)
                {
                    stringBuilder.Append(LocalizationManager.Localize("pityHopeNext"));
                }
                else if (rank >= 10)
                {
                    stringBuilder.Append(LocalizationManager.Localize("lowRankButOn"));
                }
                else if (rank >= 4)
                {
                    stringBuilder.Append(LocalizationManager.Localize("topTenGood"));
                }
                else if (rank >= 2)
                {
                    stringBuilder.Append(LocalizationManager.Localize("3rdPlace"));
                }
                else
                {
                    stringBuilder.Append(LocalizationManager.Localize("firstPlace"));
                }

                Dialog.singleton.Show(LocalizationManager.Localize("salesRanking"),
                    stringBuilder.ToString(), LocalizationManager.Localize("ok"), () =>
                    {
                        // Only after the ranking dialog is confirmed is the phone added to the
                        // gallery and removed. The flag is removed by index first, while IndexOf
                        // can still find the product.
                        PhoneGalleryManager.singleton.AddToGallery(sellingProduct.phoneData);
                        isProductAdvertised.RemoveAt(sellingProducts.IndexOf(sellingProduct));
                        sellingProducts.Remove(sellingProduct);
                    });
            });
    }

    /// <summary>
    /// Matches by reference; does nothing if the product is not in the list.
    /// </summary>
    public void SetAdvertised(SellingProduct sellingProduct)
    {
        for (int i = 0; i < sellingProducts.Count; i++)
        {
            if (sellingProducts[i] == sellingProduct)
            {
                isProductAdvertised[i] = true;
                onProductAdvertised?.Invoke(sellingProduct);
                return;
            }
        }
    }

    /// <summary>
    /// Returns false for a product that is not in the list.
    /// </summary>
    public bool GetIsAdvertised(SellingProduct sellingProduct)
    {
        for (int i = 0; i < sellingProducts.Count; i++)
        {
            if (sellingProducts[i] == sellingProduct)
            {
                return isProductAdvertised[i];
            }
        }
        return false;
    }   

    private void CalculateSellPerDay(SellingProduct sellingProduct)
    {
        // The discount picks the precomputed total: 1 maps to index 10 and 0.5 to index 5.
        var totalSellCnt = sellingProduct.totalSellCntByDiscount[(int)(sellingProduct.discount * 10)];
        // Today's share is total × curve(soldDays / sellDays) / _area, rounded up. For example, a
        // total of 7,000 with curve 1 and _area 70 gives 100 before randomness.
        long soldCnt = Mathf.CeilToInt(totalSellCnt * (sellRatioByDay.Evaluate((float)sellingProduct.soldDays / sellDays) / _area));
        soldCnt = Mathf.CeilToInt(soldCnt * UnityEngine.Random.Range(1 - randomFactor, 1 + randomFactor));
        // Clamped to what remains, so currentSoldCnt never exceeds the predicted total.
        if (soldCnt > totalSellCnt - sellingProduct.currentSoldCnt)
        {
            soldCnt = totalSellCnt - sellingProduct.currentSoldCnt;
        }

        sellingProduct.currentSoldCnt += soldCnt;
        // Unit profit is the discounted price minus discountedCost.
        var profit = (long)(soldCnt * (sellingProduct.phoneData.price * sellingProduct.discount - sellingProduct.phoneData.discountedCost));
        sellingProduct.totalProfit += profit;
        // When the discount days run out, the discount resets to 1, which also switches the next
        // day's total to index 10.
        if (sellingProduct.discountDays > 0)
        {
            sellingProduct.discountDays--;
            if (sellingProduct.discountDays <= 0)
            {
                sellingProduct.discount = 1;
            }
        }

        AddFanBySellCnt(sellingProduct, soldCnt);
        // Counts are bucketed by week; days beyond the array's length are not recorded.
        var week = sellingProduct.soldDays / 7;
        if (week < sellingProduct.soldCntByWeek.Length)
        {
            sellingProduct.soldCntByWeek[week] += (int)soldCnt;
        }

        if (soldCnt > 0) onPhoneSold?.Invoke(sellingProduct.phoneData, (int)soldCnt);
        GameManager.singleton.currentMoney += profit;
        sellingProduct.phoneData.soldCnt = sellingProduct.currentSoldCnt;
        // Incremented last so today's curve position and week bucket use the day before the
        // increment.
        sellingProduct.soldDays++;
    }

    /// <summary>
    /// Raises every discount level's total by floor(total × ratio); e.g. 1,000 with 0.15 becomes
    /// 1,150.
    /// </summary>
    public void AddSellRatio(SellingProduct sellingProduct, float ratio)
    {
        for (int i = 1; i <= 10; i++)
        {
            sellingProduct.totalSellCntByDiscount[i] += Mathf.FloorToInt(sellingProduct.totalSellCntByDiscount[i] * ratio);
        }
    }

    // Calculate total sell count for each discount level
    private long PredictTotalSell(SellingProduct sellingProduct)
    {
        // Temporarily sets the discount to each level i/10 and fills indices 1–10; index 0 is left
        // untouched. The fan part uses fanCnt with a fan buy bonus and is capped at fanCnt.
        // General users are added on top, then the sum is capped by the type's market limit.
        // Randomness, the Sales stat bonus and the profit/quality multipliers follow. Returns the
        // full-price total.
        var discount = sellingProduct.discount;
        for (int i = 1; i <= 10; i++)
        {
            sellingProduct.discount = i / 10f;
            var weightedUserSell = (long) Mathf.Min(PredictTotalSellByUserCnt(sellingProduct, GameManager.singleton.fanCnt, 1 + fanBuyAdditionByFanCnt.Evaluate(GameManager.singleton.fanCnt)),
                (float)GameManager.singleton.fanCnt);
            sellingProduct.totalSellCntByDiscount[i] = weightedUserSell + PredictTotalSellByUserCnt(sellingProduct,
                (long)(userCntByDay.Evaluate(GameManager.singleton.dayCnt) * baseUserExposeMultiplier));
            var maximumSellCnt = baseMaximumSellCount * typeToSellRatio[(int)sellingProduct.phoneData.phoneType];
            if (sellingProduct.totalSellCntByDiscount[i] > (int)maximumSellCnt)
            {
                sellingProduct.totalSellCntByDiscount[i] = (int)maximumSellCnt;
            }

            sellingProduct.totalSellCntByDiscount[i] = Mathf.CeilToInt(sellingProduct.totalSellCntByDiscount[i] * UnityEngine.Random.Range(1 - randomFactor, 1 + randomFactor) * StatAdditionManager.GetAddition(StatAddition.Stat.Sales));
            if (sellingProduct.phoneData.price - sellingProduct.phoneData.cost <= 30)
            {
                sellingProduct.totalSellCntByDiscount[i] = (long)(sellingProduct.totalSellCntByDiscount[i] * smallProfitMulti);
            }

            if (sellingProduct.phoneData.qualityRatio >= 0.8f)
            {
                sellingProduct.totalSellCntByDiscount[i] = (long)(sellingProduct.totalSellCntByDiscount[i] * highEndMulti);
            }
        }

        // Restores the caller's discount after the loop changed it.
        sellingProduct.discount = discount;
        return sellingProduct.totalSellCntByDiscount[10];
    }

    private void AddFanBySellCnt(SellingProduct sellingProduct, long sellCnt)
    {
        // The factors combine and are capped at 1, then scaled by (1 - market share). For example,
        // 1,000 sold with ratio 0.5 and share 0.2 gives floor(1000 × 0.5 × 0.8) = 400 fans.
        var expectedScore = qualityToExpectedScore.Evaluate(sellingProduct.phoneData.qualityRatio);
        var scoreRatio = sellingProduct.phoneData.averageScore / expectedScore;
        
        var expectedPrice = costToExpectedPrice.Evaluate(sellingProduct.phoneData.cost);
        var priceRatio = sellingProduct.phoneData.price * sellingProduct.discount / expectedPrice;
        
        float totalRatio = StatAdditionManager.GetAddition(StatAddition.Stat.Fan) * addFanRatioByPriceRatio.Evaluate(priceRatio) * addFanRatioByScoreRatio.Evaluate(scoreRatio) * addFanRatioByFanCnt.Evaluate(GameManager.singleton.fanCnt);
        if(totalRatio > 1) totalRatio = 1;
        var additionToFan = Mathf.FloorToInt(sellCnt * totalRatio * (1 - GetMarketShare(sellingProduct.phoneData.phoneType)));

        var maximumAddition = baseMaximumFanAddition * typeToSellRatio[(int)sellingProduct.phoneData.phoneType];
        var type = (int)sellingProduct.phoneData.phoneType;
        // Limits the gain so this type's accumulated fans do not pass its cap of
        // baseMaximumFanAddition × the type's ratio.
        if (additionToFan >= (int)(maximumAddition - _currentFanAdditionByPhoneType[type])) additionToFan = (int)(maximumAddition - _currentFanAdditionByPhoneType[type]);

        GameManager.singleton.fanCnt += additionToFan;
        _currentFanAdditionByPhoneType[type] += additionToFan;
    }

    /// <summary>
    /// Multiplies users by nine factors. The score and price-ratio factors are raised by
    /// buyAddition and capped at 1; the variance factor is raised but not capped. For example,
    /// 100,000 users with score and price factors of 0.5 and all others 1 gives 25,000.
    /// </summary>
    private long PredictTotalSellByUserCnt(SellingProduct sellingProduct, long userCnt, float buyAddition = 1f)
    {
        var priceToUserCntRatio = this.priceToUserCntRatio.Evaluate(sellingProduct.phoneData.price * sellingProduct.discount);
        var expectedScore = qualityToExpectedScore.Evaluate(sellingProduct.phoneData.qualityRatio);
        var scoreToSellRatio = scoreDiffToSellRatio.Evaluate(sellingProduct.phoneData.averageScore / expectedScore) * buyAddition;
        if(scoreToSellRatio > 1) scoreToSellRatio = 1;

        var expectedPrice = costToExpectedPrice.Evaluate(sellingProduct.phoneData.cost);
        var priceRatioToSellRatio = this.priceRatioToSellRatio.Evaluate(sellingProduct.phoneData.price * sellingProduct.discount / expectedPrice) * buyAddition;
        if (priceRatioToSellRatio > 1) priceRatioToSellRatio = 1;

        var scoreVariance = sellingProduct.phoneData.GetVariance();
        var scoreVarianceToSellRatio = this.scoreVarianceToSellRatio.Evaluate(scoreVariance) * buyAddition;

        var sloganRatioToSellRatio =
            this.sloganRatioToSellRatio.Evaluate(sellingProduct.phoneData.GetSloganMatchRatio());

        var typeMatchToSellRatio =
            this.typeMatchRatioToSellRatio.Evaluate(sellingProduct.phoneData.GetPhoneTypeMatchRatio());
        var sellRatio = typeToSellRatio[(int)sellingProduct.phoneData.phoneType];
        var tooSimilarToSellRatio = sellingProduct.phoneData.IsTooSimilarWithPreviousPhone() ? this.tooSimilarToSellRatio : 1f;
        return Mathf.FloorToInt(userCnt * scoreToSellRatio * priceRatioToSellRatio * priceToUserCntRatio * scoreVarianceToSellRatio * sloganRatioToSellRatio * typeMatchToSellRatio * sellRatio * tooSimilarToSellRatio);
    }
}
