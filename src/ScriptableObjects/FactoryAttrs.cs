/*
 * Data asset holding the list of factories, each with an id, name, price, minimum production
 * count, a speed curve and a speed value, all edited in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptableObjects
{
    [Serializable] public class FactoryData
    {
        public int id;
        public string name;
        public AnimationCurve speedCurve;
        public short speedVal;
        public int minProductionCnt;
        public int price;
    }

    [CreateAssetMenu(fileName = "FactoryData", menuName = "ScriptableObjects/FactoryData", order = 1)]
    public class FactoryAttrs : ScriptableObject
    {
        public List<FactoryData> factoryData;
    }
}
