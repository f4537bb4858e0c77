/*
 * Puts the saved logo on a mesh. Start waits for the texture manager, loads the chosen index (0 if
 * none is saved), sets that logo as the base map on the property block and applies it to material
 * slot 0.
 */
using System.Collections;
using Beans;
using ToolBox.Serialization;
using UI;
using UnityEngine;

public class PhoneLogoDisplay : MonoBehaviour
{
    private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");
    public MeshRenderer meshRenderer;

    private MaterialChanger _materialChanger;

    void Reset()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    IEnumerator Start()
    {
        _materialChanger = GetComponent<MaterialChanger>();
        while (!GameTextureManager.singleton || !GameTextureManager.singleton.isReady)
        {
            yield return null;
        }
        int id = DataSerializer.Load("ChosenLogoIndex", 0);
        _materialChanger.propertyBlock.SetTexture(BaseMap, 
            GameTextureManager.singleton.logos[id]);
        meshRenderer.SetPropertyBlock(_materialChanger.propertyBlock, 0);
    }
}
