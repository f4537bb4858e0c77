/*
 * Schedules visits by a random travelling merchant. A countdown, seeded from visitGapDaysRange and
 * saved as merchantCd, drops each frame by frame time scaled by game speed. When it passes -0.5 it
 * is re-rolled and ShowMerchant offers one random award from a random merchant at priceMultiplier
 * times the award's price. Accepting calls the award's GiveAward with a callback that deducts that
 * price.
 */
using System;
using System.Collections.Generic;
using Assets.SimpleLocalization.Scripts;
using Beans;
using ToolBox.Serialization;
using UnityEngine;
using Random = UnityEngine.Random;

public class MerchantManager : SingletonBehaviour<MerchantManager>
{
    [Serializable]
    public struct MerchantData
    {
        public string merchantName;
        public List<AwardItem> sellingAwards;
    }

    public MerchantData[] allMerchants;

    public Vector2Int visitGapDaysRange = new Vector2Int(90, 210);
    public float priceMultiplier = 0.5f;
    private float _cd;

    // Start is called before the first frame update
    private void Start()
    {
        // Integer Random.Range excludes its max, so the defaults give 90 to 209.
        _cd = Random.Range(visitGapDaysRange.x, visitGapDaysRange.y);
    }

    public void Load()
    {
        if (DataSerializer.HasKey("merchantCd"))
        {
            // The random value here is only the default passed to Load; the countdown from Start
            // is replaced only when a saved key exists.
            _cd = DataSerializer.Load("merchantCd", (float)Random.Range(visitGapDaysRange.x, visitGapDaysRange.y));
        }
    }

    public void Save()
    {
        DataSerializer.Save("merchantCd", _cd);
    }

    // Update is called once per frame
    private void Update()
    {
        _cd -= Time.deltaTime * GameManager.singleton.gameSpeed;
        if (_cd <= -.5f)
        {
            _cd = Random.Range(visitGapDaysRange.x, visitGapDaysRange.y);
            ShowMerchant();
        }
    }

    public void ShowMerchant()
    {
        MerchantData merchant = Util.GetRandomElement(allMerchants);
        AwardItem award = Util.GetRandomElement(merchant.sellingAwards);
        award.Refresh();
        // The cast truncates: a price of 1999 at multiplier 0.5 gives 999.5, which becomes 999.
        long price = (long)(award.price * priceMultiplier);
        
        // An offer the player can't afford is dropped without a dialog; Update has already
        // re-rolled the countdown.
        if (GameManager.singleton.currentMoney < price)
        {
            Debug.Log("not enough money for merchant");
            return;
        }

        if (award.awardType == AwardItem.AwardType.AddEmployee)
        {
            // Employee awards take their title from the localized name of the employee whose id is
            // in customData.
            award.title = Util.Loc(EmployeeManager.singleton.GetEmpDataById(award.customData).name);
        }

        Dialog.singleton.Show(Util.Loc(merchant.merchantName),
            Util.Loc(merchant.merchantName + "Text", Util.Loc(award.title), Util.Loc(award.description)),
            Util.Loc("purchaseFunding", price), () =>
            {
                award.GiveAward(() => { GameManager.singleton.currentMoney -= price; }, null);
            }, Util.Loc("nope"), 
            highlightBtnIndex:award.awardType == AwardItem.AwardType.AddEmployee ? 1 : 0);
    }
}
