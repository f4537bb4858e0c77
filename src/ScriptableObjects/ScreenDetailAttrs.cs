/*
 * Data asset listing the selectable screen details as AttrItem entries: resolutions, refresh
 * rates, sampling rates, shapes, techniques, proportions and sizes.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "ScreenDetailAttrs", menuName = "ScriptableObjects/ScreenDetailAttrs", order = 1)]
    public class ScreenDetailAttrs : MobileAttr
    {
        public List<AttrItem> resolutions;
        public List<AttrItem> refreshRates;
        public List<AttrItem> samplingRates;
        public List<AttrItem> screenShapes;
        public List<AttrItem> screenTechniques;
        public List<AttrItem> proportion;
        public List<AttrItem> sizes;
    }
}
