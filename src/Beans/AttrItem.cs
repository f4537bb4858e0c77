/*
 * Describes one serializable product attribute: raw value, type, price, discount, quality, timing
 * and physical figures. Decayed price and quality are requested from the MooresLawManager
 * singleton on every read, so that object must exist. The name property turns the stored value
 * into display text.
 */
using System;
using UnityEngine;

namespace Beans
{
    [Serializable]
    public struct AttrItem
    {
        public static AttrItem empty = new AttrItem { val = string.Empty };

        public string val;
        public AttrType type;
        public float price;

        /// <summary>
        /// The discount applies after decay: a decayed price of 200 with a discount of 0.25 gives
        /// 150.
        /// </summary>
        public float discountedPrice => decayedPrice * (1 - discount);

        public float discount;

        [Range(0f, 100f)] public float quality;

        public float decayedQuality => MooresLawManager.singleton.GetDecayedQuality(this);

        public float decayedPrice => MooresLawManager.singleton.GetDecayedPrice(this);

        public short customData;

        public int startTime;
        public int endTime;

        public int weight;
        public float thickness;
        public float batteryTime;

        public string name
        {
            get
            {
                if (type == AttrType.TouchScreen && val.StartsWith('.'))
                {
                    string[] parts = val.Split(' ');
                    return Util.Loc(parts[0], parts[1]);
                }

                if (!val.StartsWith('.'))
                {
                    return val;
                }

                return Assets.SimpleLocalization.Scripts.LocalizationManager.Localize(val);
            }
        }
    }
}
