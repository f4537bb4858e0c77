/*
 * Data asset listing the selectable hardware options, one AttrItem list per part: SoC, RAM,
 * storage, speaker, vibrator, charging port, SD card support, battery, charge rates, basebands,
 * finger lock, earphone jack, keyboard support and waterproofing.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "HardwareAttrs", menuName = "ScriptableObjects/HardwareAttrs", order = 1)]
    public class HardwareAttrs : MobileAttr
    {
        public List<AttrItem> socModules;
        public List<AttrItem> ram;
        public List<AttrItem> storage;
        public List<AttrItem> speaker;
        public List<AttrItem> vibrator;
        public List<AttrItem> chargingPort;
        public List<AttrItem> sdCardSupport;
        public List<AttrItem> battery;
        public List<AttrItem> chargeRates;
        public List<AttrItem> baseBands;
        public List<AttrItem> fingerLock;
        public List<AttrItem> earphoneJack;
        public List<AttrItem> keyboardSupport;
        public List<AttrItem> waterProof;
    }
}
