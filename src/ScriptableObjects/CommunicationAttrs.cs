/*
 * Data asset listing the selectable connectivity options as AttrItem entries: Bluetooth, Wi-Fi,
 * NFC, GPS quality, network type and baseband quality.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "CommunicationAttrs", menuName = "ScriptableObjects/CommunicationAttrs", order = 1)]
    public class CommunicationAttrs : MobileAttr
    {
        public List<AttrItem> bluetoothSupport;
        public List<AttrItem> wifiSupport;
        public List<AttrItem> nfcSupport;
        public List<AttrItem> gpsQualities;
        public List<AttrItem> networkTypes;
        public List<AttrItem> basebandQualities;
    }
}
