/*
 * Data asset holding a list of screen appearance entries, each with X and Y border sizes, a grey
 * ratio that defaults to 0.9, and flags for curving along X or Y.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "ScreenAppearanceAttrs", menuName = "ScriptableObjects/ScreenAppearanceAttrs", order = 1)]
    public class ScreenAppearanceAttrs : ScriptableObject
    {
        public List<ScreenAppearanceAttr> screenAppearanceAttrs;
    }
    
    [System.Serializable]
    public class ScreenAppearanceAttr
    {
        public float borderX;
        public float borderY;
        public float greyRatio=.9f;
        public bool isXCurved;
        public bool isYCurved;
    }
}
