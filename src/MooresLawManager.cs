/*
 * Lowers attribute quality and price over game time using per-type decay curves built in Awake
 * from attrTypeData; an attribute type without a curve yields 0 from both getters.
 */
using System.Collections.Generic;
using System.Linq;
using Beans;
using UnityEngine;

public class MooresLawManager : SingletonBehaviour<MooresLawManager>
{
    private Dictionary<AttrType, AnimationCurve> _attrTypeDecayCurve;
    public AttrTypeData attrTypeData;

    protected override void Awake()
    {
        base.Awake();

        _attrTypeDecayCurve = attrTypeData.attrTypeToWeights.ToDictionary(x => x.attrType, x => x.qualityDecayCurve);
    }

    public float GetDecayedQuality(AttrItem attrItem)
    {
        if (!_attrTypeDecayCurve.ContainsKey(attrItem.type))
            return 0;
        // Takes the curve value at the item's start minus the value now; e.g. 1.0 then and 0.8 now
        // gives 0.2, so quality 100 becomes 80.
        float decayRatio = _attrTypeDecayCurve[attrItem.type].Evaluate(GameManager.singleton.GetCertainTimeRatio(attrItem.startTime))
                           - _attrTypeDecayCurve[attrItem.type].Evaluate(GameManager.singleton.GetTimeRatio());
        return attrItem.quality * (1 - decayRatio);
    }

    public float GetDecayedPrice(AttrItem attrItem)
    {
        if (!_attrTypeDecayCurve.ContainsKey(attrItem.type))
            return 0;
        float decayRatio = _attrTypeDecayCurve[attrItem.type].Evaluate(GameManager.singleton.GetCertainTimeRatio(attrItem.startTime))
                           - _attrTypeDecayCurve[attrItem.type].Evaluate(GameManager.singleton.GetTimeRatio());
        return attrItem.price * (1 - decayRatio);
    }
}
