/*
 * Mirrors the first MaterialChanger of its group in a thumbnail. Start copies that changer's
 * current texture and colour into the RawImage and subscribes to its colour and texture events,
 * which OnDestroy removes. Show opens the shared MaterialCustomizer on the whole group, using this
 * previewer's title.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MaterialPreviewer : MonoBehaviour
{
    public RawImage image;
    public MaterialChanger[] materialChangers;
    public TextMeshProUGUI title;
    
    // Start is called before the first frame update
    void Start()
    {
        materialChangers[0].onColorChanged += OnColorChanged;
        materialChangers[0].onTextureChanged += OnTextureChanged;

        image.texture = materialChangers[0].GetTexture();
        image.color = materialChangers[0].GetColor();
        if (image.texture != null)
        {
            Util.SizeToParent(image);
        }
    }

    private void OnTextureChanged(int id)
    {
        // Out-of-range ids clear the thumbnail; otherwise the preview image is preferred over the
        // full texture.
        if (id < 0 || id >= GameTextureManager.singleton.textures.Count)
        {
            image.texture = null;
            return;
        }

        if (GameTextureManager.singleton.previews[id])
        {
            image.texture = GameTextureManager.singleton.previews[id];
        }
        else
        {
            image.texture = GameTextureManager.singleton.textures[id];
        }
    }

    private void OnDestroy()
    {
        materialChangers[0].onColorChanged -= OnColorChanged;
        materialChangers[0].onTextureChanged -= OnTextureChanged;
    }

    private void OnColorChanged(Color color)
    {
        image.color = color;
    }

    public void Show()
    {
        MaterialCustomizer.instance.Show(materialChangers, materialChangers[0].changeTexture, title.text);
    }
}
