/*
 * Data asset listing operating systems and waterproof qualities as AttrItem entries, plus a module
 * name and a price.
 */
using System.Collections.Generic;
using UnityEngine;
using Beans;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "OtherAttrs", menuName = "ScriptableObjects/OtherAttrs", order = 1)]
    public class OtherAttrs : MobileAttr
    {
        public List<AttrItem> operatingSystems;
        public List<AttrItem> waterProofQualities;
        public string moduleName;
        public float price;
    }
}
