/*
 * Drives the phone screen's look: a random wallpaper as the emission map, a grey tint chosen by
 * the touch-screen attribute, an on/off fade, and tiling that follows the screen deformer's
 * borders. Material changes go through MaterialChanger's property block and are pushed to submesh
 * 0 of screenMesh. Start waits for GameTextureManager, then subscribes to PhoneDataCreator and,
 * outside preview, to PhoneParamController's size events; OnDestroy removes these subscriptions.
 * ToggleScreen only sets a target, and Update eases toward it, fading the time text and emission
 * and moving popCamera.
 */
using System.Collections;
using Beans;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PhoneScreenController : MonoBehaviour
{
    public MaterialChanger materialChanger;
    public Transform popCamera;

    public ScreenAppearanceAttrs screenAppearanceAttrs;
    public MeshRenderer screenMesh;

    public bool isPreview;

    [ColorUsage(true, true)]
    public Color onColor;

    [ColorUsage(true, true)]
    public Color offColor;

    public TMP_Text timeText;
    public PhoneDeformer screenDeformer;

    private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
    private static readonly int BaseMapSt = Shader.PropertyToID("_BaseMap_ST");
    private static readonly int BaseColor = Shader.PropertyToID("_BaseColor");
    private static readonly int EmissionMap = Shader.PropertyToID("_EmissionMap");
    /// <summary>
    /// Local z of popCamera when the screen is fully on; the off position is read from the camera
    /// in Start.
    /// </summary>
    public float popPos = -0.14f;
    /// <summary>
    /// Both ratios run from 0 (off) to 1 (on); Update moves the current ratio toward the target
    /// one.
    /// </summary>
    private float _targetRatio;
    private float _currentRatio;
    public float fadeSpeed = 2f;
    private float _popHidePos;

    /// <summary>
    /// The block belongs to materialChanger, so this component and the changer write into one
    /// shared block.
    /// </summary>
    private MaterialPropertyBlock _materialPropertyBlock => materialChanger.propertyBlock;
    private void Awake()
    {
        // Emission is enabled on the renderer's material instance so the emission color and map
        // set below take effect.
        screenMesh.material.EnableKeyword("_EMISSION");
    }

    private IEnumerator Start()
    {
        // Waits frame by frame until the texture manager exists, because the wallpaper list is
        // read right after.
        yield return new WaitUntil(() => GameTextureManager.singleton != null);
        if (!GameManager.singleton) 
        {
            _materialPropertyBlock.SetTexture(EmissionMap, GameTextureManager.singleton.wallpapers[Random.Range(0, GameTextureManager.singleton.wallpapers.Count)]);
        }
        else
        {
            _materialPropertyBlock.SetTexture(EmissionMap, GameTextureManager.singleton.wallpapers[Random.Range(0, GameTextureManager.singleton.wallpapers.Count)]);
        }

        // Captured after the wait and before any fade, so it records the hidden position.
        _popHidePos = popCamera.localPosition.z;

        // Subscribing and then calling directly covers both cases: the creator appearing later, or
        // already existing.
        PhoneDataCreator.onSingletonCreated += OnSingletonCreated;
        if (PhoneDataCreator.singleton)
        {
            OnSingletonCreated();
        }

        screenMesh.SetPropertyBlock(_materialPropertyBlock, 0);

        // Preview screens, or scenes without a param controller, never resize the clock text.
        if (isPreview || !PhoneParamController.singleton)
        {
            yield break;
        }

        var paramController = PhoneParamController.singleton;
        paramController.onWidthChanged += OnSizeChanged;
        paramController.onHeightChanged += OnSizeChanged;
    }

    private void OnSizeChanged()
    {
        // The scale is the smaller of width and height, capped at 1. For example, width 0.8 and
        // height 1.2 give 30 × 0.8 = 24, and any size of 1 or more stays at 30.
        timeText.fontSize = 30 * Mathf.Min(screenDeformer.width, screenDeformer.height, 1);
    }

    private void OnSingletonCreated()
    {
        PhoneDataCreator.singleton.onAttrValueChanged += OnAttrValueChanged;
        // Replays every current attribute so the screen matches the data without waiting for a
        // change.
        foreach (var attr in PhoneDataCreator.singleton.phoneData.allAttrs)
        {
            OnAttrValueChanged(attr);
        }
    }

    private void OnDestroy()
    {
        if (PhoneDataCreator.singleton)
        {
            PhoneDataCreator.singleton.onAttrValueChanged -= OnAttrValueChanged;
        }
        PhoneDataCreator.onSingletonCreated -= OnSingletonCreated;
        if (PhoneParamController.singleton)
        {
            PhoneParamController.singleton.onWidthChanged -= OnSizeChanged;
            PhoneParamController.singleton.onHeightChanged -= OnSizeChanged;
        }
    }

    private void OnAttrValueChanged(AttrItem attrItem)
    {
        if (attrItem.type == AttrType.TouchScreen)
        {
            // customData is cast to an index into the appearance list. A grey ratio of 0 gives
            // white and 1 gives black; 0.25 gives (0.75, 0.75, 0.75).
            var amount = screenAppearanceAttrs.screenAppearanceAttrs[(int)attrItem.customData].greyRatio;
            materialChanger.ChangeColor(Color.Lerp(Color.white, Color.black, amount));
        }
    }

    public void ToggleScreen(Toggle toggle)
    {
        // Only the target changes here; Update performs the fade over the following frames.
        _targetRatio = toggle.isOn ? 1 : 0;
        if (toggle.isOn)
        {
            _materialPropertyBlock.SetTexture(EmissionMap, GameTextureManager.singleton.wallpapers[Random.Range(0, GameTextureManager.singleton.wallpapers.Count)]);
        }
    }

    private void Update()
    {
        if (_materialPropertyBlock == null)
        {
            return;
        }

        // The fade stops once within 0.001 of the target. With fadeSpeed 2, a full 0-to-1 change
        // takes 0.5 seconds.
        if (System.Math.Abs(_targetRatio - _currentRatio) > 0.001)
        {
            _currentRatio = Mathf.MoveTowards(_currentRatio, _targetRatio, fadeSpeed * Time.deltaTime);
            timeText.alpha = _currentRatio;

            _materialPropertyBlock.SetColor(EmissionColor, Color.Lerp(offColor, onColor, _currentRatio));
            screenMesh.SetPropertyBlock(_materialPropertyBlock, 0);

            var localPosition = popCamera.localPosition;
            localPosition.z = Mathf.Lerp(_popHidePos, popPos, _currentRatio);
            popCamera.localPosition = localPosition;
        }

        // Recomputed every frame from the deformer's borders. For example, xBorder 0.1 and yBorder
        // 0.2 give (-1.1, 1.093, 0.05, -0.0465), with the negative x tiling mirroring the map
        // horizontally.
        _materialPropertyBlock.SetVector(BaseMapSt,
            new Vector4(-1 - screenDeformer.xBorder, 1 + screenDeformer.yBorder * 0.465f, screenDeformer.xBorder / 2f,
                -screenDeformer.yBorder * 0.2325f));
        screenMesh.SetPropertyBlock(_materialPropertyBlock, 0);
    }
}
