/*
 * Shows one skin variant of a character model. It activates the child at the employee's skin
 * index, hides the one shown before, and shifts that renderer's base texture by the employee's
 * skin offset through a reused property block, so no new material is created.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class EmployeeMeshGenerator : MonoBehaviour
    {
        public Transform character;

        private MaterialPropertyBlock _materialPropertyBlock;
        private EmployeeData _employeeData;

        /// <summary>
        /// -1 means no child has been shown yet, so nothing needs hiding on the first call.
        /// </summary>
        private int _previousSkinIndex = -1;

        private void Reset()
        {
            character = transform;
        }

        private static readonly int BaseMapSt = Shader.PropertyToID("_BaseMap_ST");

        public void SetupSkin(EmployeeData empData)
        {
            if (_materialPropertyBlock == null)
            {
                _materialPropertyBlock = new MaterialPropertyBlock();
            }

            if(_previousSkinIndex >= 0)
                character.GetChild(_previousSkinIndex).gameObject.SetActive(false);

            var child = character.GetChild(empData.skinIndex);
            var skin = child.GetComponent<SkinnedMeshRenderer>();
            skin.gameObject.SetActive(true);

            // Tiling stays 1 by 1 and only the offset changes; an offset of (0.5, 0), for example,
            // samples the texture shifted by half its width.
            _materialPropertyBlock.SetVector(BaseMapSt, new Vector4(1, 1, empData.skinOffset.x, empData.skinOffset.y));
            skin.SetPropertyBlock(_materialPropertyBlock);
            
            _previousSkinIndex = empData.skinIndex;
        }
    }
}
