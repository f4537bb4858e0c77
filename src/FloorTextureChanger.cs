/*
 * Applies one floor texture from GameTextureManager to every listed renderer through a shared
 * MaterialPropertyBlock, so the renderers' materials are not modified. The index can be stepped
 * cyclically within the unlocked floors or set directly.
 */
using System.Collections;
using UnityEngine;

public class FloorTextureChanger : MonoBehaviour
{
    public MeshRenderer[] meshRenderers;
    public int currentIndex;
    private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");
    private MaterialPropertyBlock _materialPropertyBlock;
    
    private IEnumerator Start()
    {
        _materialPropertyBlock = new MaterialPropertyBlock();
        // Refresh reads GameTextureManager.floors, so the first apply waits until that singleton
        // exists.
        yield return new WaitUntil(() => GameTextureManager.singleton != null);
        Refresh();
    }

    public void AddIndex(int delta)
    {
        currentIndex += delta;
        // Wraps in both directions. With 3 unlocked floors, index 2 plus 1 becomes 0, and 0 minus
        // 1 becomes 2.
        if (currentIndex >= DecorationManager.singleton.unlockedFloorCnt)
        {
            currentIndex = 0;
        }
        if (currentIndex < 0)
        {
            currentIndex = DecorationManager.singleton.unlockedFloorCnt - 1;
        }
        Refresh();
    }

    public void SetIndex(int index)
    {
        // Nothing here bounds the value; it must be a valid index into floors.
        currentIndex = index;
        Refresh();
    }

    private void Refresh()
    {
        foreach (var meshRenderer in meshRenderers)
        {
            _materialPropertyBlock.SetTexture(BaseMap, GameTextureManager.singleton.floors[currentIndex]);
            meshRenderer.SetPropertyBlock(_materialPropertyBlock);
        }
    }
}
