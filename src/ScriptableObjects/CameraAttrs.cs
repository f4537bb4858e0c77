/*
 * Data asset for the selectable front and back camera options, built on the shared MobileAttr
 * base.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "CameraAttrs", menuName = "ScriptableObjects/CameraAttrs", order = 1)]
    public class CameraAttrs : MobileAttr
    {
        public List<AttrItem> frontCameras;
        public List<AttrItem> backCameras;
    }
}
