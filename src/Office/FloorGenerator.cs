/*
 * Sizes an office floor and sets its texture and tint through one MaterialPropertyBlock, so the
 * shared material itself is not changed. Awake builds the block and applies the texture and
 * tiling. ToPreview and ToBought then change only the colour and the edge object on that same
 * block, so the texture and tiling stay in place.
 */
using UnityEngine;
namespace Office
{
    public class FloorGenerator : MonoBehaviour
    {
        public Texture2D[] floorTextures;
        public int floorIndex = 0;
        public Vector2 size = Vector2.one;
        private MaterialPropertyBlock _materialPropertyBlock;
        public MeshRenderer floorMesh;
        
        public Color previewColor;
        public GameObject previewEdge;
        
        private static readonly int BaseMapSt = Shader.PropertyToID("_BaseMap_ST");
        private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");
        private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");

        private void Awake()
        {
            _materialPropertyBlock = new MaterialPropertyBlock();
            Refresh();
        }

        public void ToPreview()
        {
            _materialPropertyBlock.SetColor(BaseColor, previewColor);
            floorMesh.SetPropertyBlock(_materialPropertyBlock);
            
            previewEdge.SetActive(true);
        }

        public void ToBought()
        {
            _materialPropertyBlock.SetColor(BaseColor, Color.white);
            floorMesh.SetPropertyBlock(_materialPropertyBlock);
            
            previewEdge.SetActive(false);
        }
        
        private void Refresh()
        {
            _materialPropertyBlock.SetTexture(BaseMap, floorTextures[floorIndex]);
            // Tiling is twice the size on each axis with zero offset. For example, size (3, 2)
            // scales the floor to (3, 1, 2) and repeats the texture 6 by 4 times, two repeats per
            // unit.
            _materialPropertyBlock.SetVector(BaseMapSt, new Vector4(size.x*2, size.y*2, 0, 0));

            transform.localScale = new Vector3(size.x, 1, size.y);
            floorMesh.SetPropertyBlock(_materialPropertyBlock);
        }
    }
}
