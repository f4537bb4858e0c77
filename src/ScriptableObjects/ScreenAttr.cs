/*
 * Data asset for the selectable touch screen and glass options; the class itself is named
 * ScreenAttr.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "ScreenAttrs", menuName = "ScriptableObjects/ScreenAttrs", order = 1)]
    public class ScreenAttr : MobileAttr
    {
        public List<AttrItem> touchScreen;
        public List<AttrItem> glass;
    }
}
