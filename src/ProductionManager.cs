/*
 * Tracks factory production runs and advances each unfinished run once per game day. AddProduction
 * appends a run and raises onProductionAdded with it. OnDayPassed adds that day's output to each
 * run, and finished runs stay in the list until FinishProduction removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScriptableObjects;
using UnityEngine;

[Obsolete]
public class ProductionManager : SingletonBehaviour<ProductionManager>
{
    public Action<Production> onProductionAdded;

    private List<Production> productions = new();

    public void AddProduction(FactoryData selectedFactory, int productionCnt, PhoneData phoneToProduce)
    {
        productions.Add(new Production()
        {
            productionFactory = selectedFactory,
            productionCnt = productionCnt,
            productionPhone = phoneToProduce
        });
        onProductionAdded?.Invoke(productions.Last());
    }

    public void FinishProduction(Production production)
    {
        productions.Remove(production);
    }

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
        foreach (var production in productions)
        {
            if (production.currentProductionCnt < production.productionCnt)
            {
                // Daily output is the factory's speed curve at the run's day count, rounded up, so
                // 2.3 yields 3 units; the total is then clamped to the target.
                var speed = production.productionFactory.speedCurve.Evaluate(production.productionDays);
                var produceCnt = Mathf.CeilToInt(speed);
                production.currentProductionCnt += produceCnt;

                if (production.currentProductionCnt >= production.productionCnt)
                {
                    production.currentProductionCnt = production.productionCnt;
                }

                // The day count advances even on days the curve yields 0, so the next day reads a
                // later point on the curve.
                production.productionDays++;
            }
        }
    }
}

/// <summary>
/// Progress record of one run; the manager never sets sellingProduct.
/// </summary>
public class Production
{
    public FactoryData productionFactory;
    public int productionCnt;
    public int currentProductionCnt;
    public int productionDays;

    public PhoneData productionPhone;

    public SellingProduct sellingProduct;
}
