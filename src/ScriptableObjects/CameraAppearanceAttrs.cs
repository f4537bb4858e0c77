/*
 * Data asset holding two lists: camera appearance entries and camera shape attributes. Each
 * appearance entry pairs an attribute value with a front or back placement, the isPopCam flag and
 * an array of camera indexes.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "CameraAppearanceAttr", menuName = "ScriptableObjects/CameraAppearanceAttr", order = 1)]
    public class CameraAppearanceAttrs : ScriptableObject
    {
        public List<CameraAppearanceAttr> cameraAttrs;
        public List<CameraAttr> cameraShapeAttrs;
    }
    
    [System.Serializable]
    public class CameraAppearanceAttr
    {
        public enum CameraType
        {
            Front, Back
        }
            
        public string attrVal;
        public CameraType cameraType;
        public bool isPopCam;
        public int[] cameraIndexes;
    }
}
