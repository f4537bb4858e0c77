/*
 * Runs a shared material editing panel. Show takes an array of MaterialChanger components, copies
 * the first one's colour, smoothness, metallic, tiling/offset and texture into the controls,
 * remembers them as initial values and fades the panel in. Edits from the colour picker, sliders,
 * the four tiling/offset fields and the texture choice are applied to every changer in the array,
 * keeping the group in step. ResetParams restores the remembered values and Hide fades the panel
 * out. Awake sets the static instance, which MaterialPreviewer uses to open the panel.
 */
using DG.Tweening;
using HSVPicker;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class MaterialCustomizer : MonoBehaviour
{
    public static MaterialCustomizer instance;
    public ColorPicker colorPicker;
    public Slider smoothness;
    public Slider metallic;
    public TMP_InputField scaleX;
    public TMP_InputField scaleY;
    public TMP_InputField offsetX;
    public TMP_InputField offsetY;
    public RawImage textureImage;
    public float fadeDuration = 0.2f;
    public CanvasGroup canvasGroup;
    public GameObject changeTextureContainer;
    public TextMeshProUGUI title;

    private MaterialChanger[] materialChangers;
    private Color initialColor;
    private float initialSmoothness;
    private float initialMetallic;
    private Texture initialTexture;
    private Vector4 initialTilingAndOffset;
    private Vector4 _currentTilingAndOffset;
    public GameObject[] textureRelatedObjects;

    private void Awake()
    {
        instance = this;
        // All four fields share one handler, which ignores the edited text and re-reads every
        // field, so editing any one re-applies the whole vector.
        scaleX.onEndEdit.AddListener(ChangeTilingAndOffset);
        scaleY.onEndEdit.AddListener(ChangeTilingAndOffset);
        offsetX.onEndEdit.AddListener(ChangeTilingAndOffset);
        offsetY.onEndEdit.AddListener(ChangeTilingAndOffset);
    }

    public void Hide()
    {
        // Only a fully shown panel with alpha 1 starts fading out; during a fade-in the call does
        // nothing.
        if (canvasGroup.alpha < 1f)
        {
            return;
        }

        canvasGroup.DOFade(0, fadeDuration).OnComplete(() =>
        {
            // Input is switched off only when the fade ends, so the panel still takes clicks while
            // it fades out.
            canvasGroup.blocksRaycasts = canvasGroup.interactable = false;
        });
    }

    public void ResetParams()
    {
        colorPicker.AssignColor(initialColor);
        smoothness.value = initialSmoothness;
        metallic.value = initialMetallic;
        // Format "0.#" keeps at most one decimal place, so 2.0 shows as "2" and 0.5 as "0.5".
        scaleX.text = initialTilingAndOffset.x.ToString("0.#");
        scaleY.text = initialTilingAndOffset.y.ToString("0.#");
        offsetX.text = initialTilingAndOffset.z.ToString("0.#");
        offsetY.text = initialTilingAndOffset.w.ToString("0.#");
        _currentTilingAndOffset = initialTilingAndOffset;
        foreach (var mat in materialChangers)
        {
            mat.ChangeTilingAndOffset(initialTilingAndOffset);
        }

        // The texture is compared on the first changer only; if it differs, the initial texture's
        // id is re-applied to all changers, with id 0 when there was no initial texture.
        if (materialChangers[0].GetTexture() != initialTexture)
        {
            ChangeTexture(initialTexture ? GameTextureManager.singleton.GetIdByTexture(initialTexture) : 0);
        }
    }

    public void DeleteTexture()
    {
        // The null check makes calls before the first Show do nothing; otherwise every changer is
        // set to texture id 0.
        if (materialChangers == null)
        {
            return;
        }

        foreach (var mat in materialChangers)
        {
            mat.ChangeTexture(0);
        }
    }

    // 检查每一个格子是不是有东西，没有的话填0，然后按照输入的值来调整Texture的tiling和offset
    public void ChangeTilingAndOffset(string editedText)
    {
        if (string.IsNullOrEmpty(scaleX.text))
        {
            scaleX.text = "0";
        }

        if (string.IsNullOrEmpty(scaleY.text))
        {
            scaleY.text = "0";
        }

        if (string.IsNullOrEmpty(offsetX.text))
        {
            offsetX.text = "0";
        }

        if (string.IsNullOrEmpty(offsetY.text))
        {
            offsetY.text = "0";
        }

        // float.TryParse sets its out value to 0 on failure, so a field that does not parse
        // becomes 0 in the vector.
        float.TryParse(scaleX.text, out _currentTilingAndOffset.x);
        float.TryParse(scaleY.text, out _currentTilingAndOffset.y);
        float.TryParse(offsetX.text, out _currentTilingAndOffset.z);
        float.TryParse(offsetY.text, out _currentTilingAndOffset.w);

        foreach (var mat in materialChangers)
        {
            mat.ChangeTilingAndOffset(_currentTilingAndOffset);
        }
    }

    public void Show(MaterialChanger[] materialChangerArr, bool changeTexture = true, string titleText = "Material")
    {
        materialChangers = materialChangerArr;

        // The array must be non-empty; its first element's values stand for the whole group.
        var materialChanger = materialChangerArr[0];
        initialColor = materialChanger.GetColor();
        colorPicker.AssignColor(initialColor);

        initialSmoothness = smoothness.value = materialChanger.GetSmoothness();
        initialMetallic = metallic.value = materialChanger.GetMetallic();

        initialTilingAndOffset = materialChanger.GetTilingAndOffset();
        scaleX.text = initialTilingAndOffset.x.ToString("0.#");
        scaleY.text = initialTilingAndOffset.y.ToString("0.#");
        offsetX.text = initialTilingAndOffset.z.ToString("0.#");
        offsetY.text = initialTilingAndOffset.w.ToString("0.#");
        _currentTilingAndOffset = initialTilingAndOffset;

        initialTexture = materialChanger.GetTexture();
        textureImage.texture = initialTexture;
        
        // initialTexture may be null, and the thumbnail is resized to its parent only when a
        // texture exists.
        if (textureImage.texture != null)
        {
            Util.SizeToParent(textureImage);
        }

        canvasGroup.blocksRaycasts = canvasGroup.interactable = true;
        canvasGroup.DOFade(1, fadeDuration);
        
        title.text = titleText;
        
        // changeTexture shows or hides all texture-related controls together.
        foreach (GameObject o in textureRelatedObjects)
        {
            o.SetActive(changeTexture);
        }
    }

    public void ChangeColor(Color color)
    {
        if (materialChangers == null)
        {
            return;
        }

        foreach (var mat in materialChangers)
        {
            mat.ChangeColor(color);
        }
    }

    public void ChangeSmoothness(float smoothnessVal)
    {
        if (materialChangers == null)
        {
            return;
        }

        foreach (var mat in materialChangers)
        {
            mat.ChangeSmoothness(smoothnessVal);
        }
    }

    public void ChangeMetallic(float metallicVal)
    {
        if (materialChangers == null)
        {
            return;
        }

        foreach (var mat in materialChangers)
        {
            mat.ChangeMetallic(metallicVal);
        }
    }

    public void OnChangeTextureClicked()
    {
        // The texture dialog opens only when the first changer allows texture changes.
        if (materialChangers[0].changeTexture)
        {
            ChooseTextureDialog.singleton.Show();
        }
    }

    public void ChangeTexture(int id)
    {
        // The preview image is preferred for the thumbnail, with the full texture used when the
        // preview entry is missing; no range check is made here, so id must be a valid index.
        if (GameTextureManager.singleton.previews[id])
        {
            textureImage.texture = GameTextureManager.singleton.previews[id];
        }
        else
        {
            textureImage.texture = GameTextureManager.singleton.textures[id];
        }
        
        if (textureImage.texture != null)
        {
            Util.SizeToParent(textureImage);
        }
        
        foreach (var mat in materialChangers)
        {
            mat.ChangeTexture(id);
        }
    }
}
