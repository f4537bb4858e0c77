/*
 * Overrides one material slot, matIndex, of a MeshRenderer through a MaterialPropertyBlock:
 * colour, metallic, smoothness, base texture with its normal map, and tiling/offset. Init runs
 * lazily from Awake or from the first Change call. It enables the normal-map and emission keywords
 * and, when no block exists yet, seeds a new block from the material's current values. Each Change
 * method writes one property, pushes the block back to the renderer and raises its matching event,
 * which MaterialPreviewer listens to; the Get methods read values back from the block.
 */
using System;
using UI;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MaterialChanger : MonoBehaviour
{
    public int matIndex;
    private static int colorId = Shader.PropertyToID("_BaseColor");
    private static int smoothnessId = Shader.PropertyToID("_Smoothness");
    private static int metallicId = Shader.PropertyToID("_Metallic");
    private static int textureId = Shader.PropertyToID("_BaseMap");
    private static readonly int BumpMap = Shader.PropertyToID("_BumpMap");
    private static readonly int BaseMapSt = Shader.PropertyToID("_BaseMap_ST");

    /// <summary>
    /// A block assigned before Init is kept as is, and Init seeds default values only when this is
    /// still null.
    /// </summary>
    public MaterialPropertyBlock propertyBlock;
    public bool changeTexture = true;
    
    public Action<int> onTextureChanged;
    public Action<Color> onColorChanged;
    public Action<float> onMetallicChanged;
    public Action<float> onSmoothnessChanged;
    public Action<Vector4> onTilingAndOffsetChanged;
    
    public MeshRenderer meshRenderer;
    private bool _init;

    private void Reset()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void Awake()
    {
        if (!_init)
        {
            Init();
        }
    }

    private void Init()
    {
        // _init is set before the Change calls below, because each of them calls Init while _init
        // is false and would otherwise recurse.
        _init = true;

        if (!meshRenderer)
        {
            meshRenderer = GetComponent<MeshRenderer>();
        }
        
        meshRenderer.materials[matIndex].EnableKeyword("_NORMALMAP");
        meshRenderer.materials[matIndex].EnableKeyword("_EMISSION");
        
        if (propertyBlock == null)
        {
            propertyBlock = new MaterialPropertyBlock();
            // The empty block is applied first, and the Change calls below then fill it one
            // property at a time.
            meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
            
            // 用默认材质的属性
            Material material = meshRenderer.materials[matIndex];
            ChangeColor(material.GetColor(colorId));
            ChangeMetallic(material.GetFloat(metallicId));
            ChangeSmoothness(material.GetFloat(smoothnessId));
            ChangeTilingAndOffset(material.GetVector(BaseMapSt));
            // Unity's bool conversion on Object treats a missing texture as false, so untextured
            // materials skip this step; GetIdByTexture maps the texture back to its
            // GameTextureManager id.
            if (changeTexture && material.GetTexture(textureId))
            {
                ChangeTexture(GameTextureManager.singleton.GetIdByTexture(material.GetTexture(textureId)));
            }
        }
    }

    public void ChangeColor(Color color)
    {
        if (!_init)
        {
            Init();
        }
        
        propertyBlock.SetColor(colorId, color);
        meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
        
        onColorChanged?.Invoke(color);
    }

    public void ChangeSmoothness(float smoothness)
    {
        if (!_init)
        {
            Init();
        }

        propertyBlock?.SetFloat(smoothnessId, smoothness);
        meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
        
        onSmoothnessChanged?.Invoke(smoothness);
    }

    public void ChangeMetallic(float metallic)
    {
        if (!_init)
        {
            Init();
        }

        propertyBlock?.SetFloat(metallicId, metallic);
        meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
        
        onMetallicChanged?.Invoke(metallic);
    }

    public void ChangeTexture(int id)
    {
        if (!_init)
        {
            Init();
        }

        // Out-of-range ids are ignored entirely: nothing is changed and onTextureChanged is not
        // raised.
        if (id < 0 || id >= GameTextureManager.singleton.textures.Count)
        {
            return;
        }

        // A null texture entry leaves the current base map in place, but the normal map at the
        // same id is still applied.
        if (GameTextureManager.singleton.textures[id])
        {
            propertyBlock?.SetTexture(textureId, GameTextureManager.singleton.textures[id]);
        }

        propertyBlock?.SetTexture(BumpMap, GameTextureManager.singleton.normalMaps[id]);
            
        meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
        onTextureChanged?.Invoke(id);
    }

    public void ChangeTilingAndOffset(Vector4 tilingAndOffset)
    {
        if (!_init)
        {
            Init();
        }

        propertyBlock?.SetVector(BaseMapSt, tilingAndOffset);
        meshRenderer.SetPropertyBlock(propertyBlock, matIndex);
        
        onTilingAndOffsetChanged?.Invoke(tilingAndOffset);
    }

    public Vector4 GetTilingAndOffset()
    {
        // The Get methods do not call Init, so they rely on Init having already created the block,
        // which Awake normally does.
        return propertyBlock.GetVector(BaseMapSt);
    }

    public Color GetColor()
    {
        return propertyBlock.GetColor(colorId);
    }
    
    public float GetMetallic()
    {
        return propertyBlock.GetFloat(metallicId);
    }
    
    public float GetSmoothness()
    {
        return propertyBlock.GetFloat(smoothnessId);
    }
    
    public Texture GetTexture()
    {
        return propertyBlock.GetTexture(textureId);
    }
}
