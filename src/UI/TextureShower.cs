/*
 * Previews the first MaterialChanger's current texture and color in a RawImage. It listens to that
 * changer's color and texture events. For a texture, it shows the preview when GameTextureManager
 * has one for the id and the full texture otherwise. Show opens the material customizer for all
 * the changers.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TextureShower : MonoBehaviour
    {
        public RawImage image;
        public MaterialChanger[] materialChangers;
        private void Start()
        {
            materialChangers[0].onColorChanged += OnColorChanged;
            materialChangers[0].onTextureChanged += OnTextureChanged;
            // Only the first changer is listened to, although Show passes the whole array.
            image.texture = materialChangers[0].GetTexture();
        }

        private void OnTextureChanged(int id)
        {
            // An id outside the texture list, such as -1, clears the image.
            if (id < 0 || id >= GameTextureManager.singleton.textures.Count)
            {
                image.texture = null;
                return;
            }
            // A missing or destroyed preview tests false, so the full texture is used in its
            // place.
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
            MaterialCustomizer.instance.Show(materialChangers, changeTexture: true, titleText: "Material");
        }
    }
}
