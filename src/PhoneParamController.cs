/*
 * Keeps the editor's shape and material settings in one PhoneParam and pushes slider changes into
 * the four mesh deformers. Awake wires each UI control. Every shape handler writes its value into
 * phoneParam, copies it to the deformers and calls Refresh. All of them except the screen offset
 * then raise onShapeChanged, and the width and height handlers also raise onWidthChanged or
 * onHeightChanged first. ApplyAppearance works the other way: it writes a loaded PhoneParam into
 * the sliders and material changers rather than straight into the deformers. Update keeps the
 * curve sliders' upper limits tied to the front deformer's thickness.
 */
using System;
using Cinemachine.Utility;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Other components reach this single instance through singleton, subscribe to its events and write
/// flags into its phoneParam.
/// </summary>
public class PhoneParamController : SingletonBehaviour<PhoneParamController>
{
    /// <summary>
    /// Read-only view of the array built in Awake, in the order front, side, back, screen; it is
    /// null before Awake runs.
    /// </summary>
    public PhoneDeformer[] phoneDeformers => _phoneDeformers;

    /// <summary>
    /// Live record of the current design; each slider handler below updates it before changing the
    /// deformers.
    /// </summary>
    public PhoneParam phoneParam;

    /// <summary>
    /// Raised only by the width slider handler, after the deformers are refreshed.
    /// </summary>
    public Action onWidthChanged;

    public Action onHeightChanged;

    /// <summary>
    /// Raised by every shape slider handler except the screen offset one.
    /// </summary>
    public Action onShapeChanged;

    /// <summary>
    /// These four go into _phoneDeformers in declaration order, so index 0 is always front; the
    /// screen offset handler relies on that.
    /// </summary>
    public PhoneDeformer front;
    public PhoneDeformer side;
    public PhoneDeformer back;
    public PhoneDeformer screen;

    /// <summary>
    /// For each 2D slider, x feeds a roundness field and y feeds the matching radius field on every
    /// deformer.
    /// </summary>
    public Slider2D frontHorizontalSlider;
    public Slider2D backHorizontalSlider;

    public Slider2D frontVerticalSlider;
    public Slider2D backVerticalSlider;

    public AttrSlider sideRoundnessSlider;

    public AttrSlider frontRoundnessSlider;

    public AttrSlider widthSlider;

    public AttrSlider heightSlider;

    public AttrSlider screenOffsetSlider;

    /// <summary>
    /// Slot i of phoneParam.phoneColorParams records the settings of materialChangers[i].
    /// </summary>
    public MaterialChanger[] materialChangers;

    private PhoneDeformer[] _phoneDeformers;

    /// <summary>
    /// Turned toward the face being edited when a front or back curve slider changes.
    /// </summary>
    public TouchRotator touchRotator;

    protected override void Awake()
    {
        base.Awake();
        singleton = this;

        // Sized to match materialChangers so the indexes line up; the slots are filled at the end
        // of Awake.
        phoneParam.phoneColorParams = new PhoneColorParam[materialChangers.Length];

        // The order here fixes which deformer _phoneDeformers[0] is, and that element is read when
        // the screen offset changes.
        _phoneDeformers = new[] { front, side, back, screen };

        // The four curve sliders and the two roundness sliders are optional. Width, height and
        // screen offset are used without a check, so they must be assigned.
        if (frontHorizontalSlider != null)
        {
            frontHorizontalSlider.OnValueChanged += val =>
            {
                // Only a change larger than 0.001 from the stored value may rotate the phone;
                // setting the slider to the value it already holds leaves the view alone.
                if (!val.RoughEquals(phoneParam.frontHorizontal, 0.001f))
                {
                    var vec = touchRotator.transform.forward;
                    // Dropping the vertical part makes the angle below measure only the turn
                    // around the y axis.
                    vec.y = 0;

                    // Turns to yaw 0 only when the flattened forward is within 50 degrees of world
                    // back. For example, a forward of (0,0,-1) gives 0 degrees and rotates, while
                    // (1,0,0) gives 90 and does not.
                    if (Vector3.Angle(Vector3.back, vec) <= 50f)
                    {
                        touchRotator.SetTargetRot(new Vector3(0, 0, 0));
                    }
                }

                // Stored even when the value did not change, so phoneParam tracks every slider
                // event.
                phoneParam.frontHorizontal = val;

                foreach (var phoneDeformer in _phoneDeformers)
                {
                    phoneDeformer.horizontalRoundnessFace = val.x;
                    phoneDeformer.radHorizontalFace = val.y;
                    phoneDeformer.Refresh();
                }

                onShapeChanged?.Invoke();
            };
        }

        if (backHorizontalSlider != null)
        {
            backHorizontalSlider.OnValueChanged += val =>
            {

                if (!val.RoughEquals(phoneParam.backHorizontal, 0.001f))
                {
                    var vec = touchRotator.transform.forward;
                    vec.y = 0;

                    // The back sliders use the opposite test: within 50 degrees of world forward,
                    // the target yaw is 120.
                    if (Vector3.Angle(Vector3.forward, vec) <= 50f)
                    {
                        touchRotator.SetTargetRot(new Vector3(0, 120, 0));
                    }
                }

                phoneParam.backHorizontal = val;

                foreach (var phoneDeformer in _phoneDeformers)
                {
                    phoneDeformer.horizontalRoundnessBack = val.x;
                    phoneDeformer.radHorizontalBack = val.y;

                    phoneDeformer.Refresh();
                }
                onShapeChanged?.Invoke();
            };
        }

        if (frontVerticalSlider != null)
        {
            frontVerticalSlider.OnValueChanged += val =>
            {
                if (!val.RoughEquals(phoneParam.frontVertical, 0.001f))
                {
                    var vec = touchRotator.transform.forward;
                    vec.y = 0;

                    if (Vector3.Angle(Vector3.back, vec) <= 50f)
                    {
                        touchRotator.SetTargetRot(new Vector3(0, 0, 0));
                    }
                }

                phoneParam.frontVertical = val;
                // Same pattern as the horizontal front slider, but it drives the vertical face
                // roundness and radius.
                foreach (var phoneDeformer in _phoneDeformers)
                {
                    phoneDeformer.verticalRoundnessFace = val.x;
                    phoneDeformer.radVerticalFace = val.y;
                    phoneDeformer.Refresh();
                }

                onShapeChanged?.Invoke();
            };
        }

        if (backVerticalSlider != null)
        {
            backVerticalSlider.OnValueChanged += val =>
            {

                if (!val.RoughEquals(phoneParam.backVertical, 0.001f))
                {
                    var vec = touchRotator.transform.forward;
                    vec.y = 0;

                    if (Vector3.Angle(Vector3.forward, vec) <= 50f)
                    {
                        touchRotator.SetTargetRot(new Vector3(0, 120, 0));
                    }
                }

                phoneParam.backVertical = val;

                foreach (var phoneDeformer in _phoneDeformers)
                {
                    phoneDeformer.verticalRoundnessBack = val.x;
                    phoneDeformer.radVerticalBack = val.y;
                    phoneDeformer.Refresh();
                }

                onShapeChanged?.Invoke();
            };
        }
        if (frontRoundnessSlider != null)
        {
            frontRoundnessSlider.onSlided += value =>
            {
                phoneParam.frontRoundness = value;
                foreach (var phoneDeformer in _phoneDeformers)
                {
                    // The screen deformer passes the value through CorrectFrontRoundness instead
                    // of storing it raw; the other three store it as is.
                    if (phoneDeformer.isScreen)
                    {
                        phoneDeformer.CorrectFrontRoundness(value);
                    }
                    else
                    {
                        phoneDeformer.frontRoundness = value;
                    }

                    phoneDeformer.Refresh();
                }
                onShapeChanged?.Invoke();

            };
        }
        if (sideRoundnessSlider != null)
        {
            sideRoundnessSlider.onSlided += value =>
            {
                phoneParam.sideRoundness = value;
                foreach (var phoneDeformer in _phoneDeformers)
                {
                    phoneDeformer.sideRoundness = value;
                    phoneDeformer.Refresh();
                }
                onShapeChanged?.Invoke();
            };
        }
        // Width and height raise their own events before onShapeChanged; PhoneScreenController
        // uses them to resize its clock text.
        widthSlider.onSlided += val =>
        {
            phoneParam.width = val;
            foreach (var phoneDeformer in _phoneDeformers)
            {
                phoneDeformer.width = val;
                phoneDeformer.Refresh();
            }
            onWidthChanged?.Invoke();
            onShapeChanged?.Invoke();
        };
        heightSlider.onSlided += val =>
        {
            phoneParam.height = val;

            foreach (var phoneDeformer in _phoneDeformers)
            {
                phoneDeformer.height = val;
                phoneDeformer.Refresh();
            }
            onHeightChanged?.Invoke();
            onShapeChanged?.Invoke();
        };
        // Only the screen deformer moves. Its roundness is then corrected again from the front
        // deformer's value, and no onShapeChanged is raised here.
        screenOffsetSlider.onSlided += val =>
        {
            phoneParam.screenOffset = val;
            foreach (var phoneDeformer in _phoneDeformers)
            {
                if (phoneDeformer.isScreen)
                {
                    phoneDeformer.SetYOffset(val);
                    phoneDeformer.CorrectFrontRoundness(_phoneDeformers[0].frontRoundness);
                    phoneDeformer.Refresh();
                }
            }
        };

        for (var i = 0; i < materialChangers.Length; i++)
        {
            // A copy per iteration is needed because a C# for-loop variable is shared, so lambdas
            // capturing i would all see materialChangers.Length and index past the array.
            var ii = i;
            // A texture id of -1 is the starting value until the changer reports a texture.
            phoneParam.phoneColorParams[i] = new PhoneColorParam { textureId = -1 };

            materialChangers[i].onMetallicChanged += f =>
            {
                phoneParam.phoneColorParams[ii].metallic = f;
            };

            materialChangers[i].onSmoothnessChanged += f =>
            {
                phoneParam.phoneColorParams[ii].smoothness = f;
            };

            materialChangers[i].onColorChanged += c =>
            {
                phoneParam.phoneColorParams[ii].color = c;
            };

            materialChangers[i].onTextureChanged += id =>
            {
                phoneParam.phoneColorParams[ii].textureId = id;
            };

            materialChangers[i].onTilingAndOffsetChanged += tilingAndOffset =>
            {
                phoneParam.phoneColorParams[ii].tilingAndOffset = tilingAndOffset;
            };
        }
    }

    public void ApplyAppearance(PhoneData phoneData)
    {
        // Shape is applied before color.
        SetupShape(phoneData.phoneAppearanceParam);
        SetupColor(phoneData.phoneAppearanceParam);
    }

    private void SetupColor(PhoneParam importedPhoneParam)
    {
        for (var i = 0; i < materialChangers.Length; i++)
        {
            // If the imported array is shorter than materialChangers, the remaining changers keep
            // their current settings; extra imported entries are ignored.
            if (importedPhoneParam.phoneColorParams.Length <= i)
            {
                break;
            }
            var changer = materialChangers[i];
            var importedParam = importedPhoneParam.phoneColorParams[i];
            // A texture is applied only to changers that allow texture changes; the other four
            // settings are applied to every changer.
            if (changer.changeTexture)
            {
                changer.ChangeTexture(importedParam.textureId);
            }

            changer.ChangeColor(importedParam.color);
            changer.ChangeMetallic(importedParam.metallic);
            changer.ChangeSmoothness(importedParam.smoothness);
            changer.ChangeTilingAndOffset(importedParam.tilingAndOffset);
        }
    }
    private void SetupShape(PhoneParam importedPhoneParam)
    {
        // Each pass writes the same slider values; only the isScreen branch differs. With the
        // order front, side, back, screen, front roundness is set on the first three passes and
        // the screen offset on the last.
        foreach (var deformer in _phoneDeformers)
        {
            // NaN front curves are replaced with zero in the imported object itself before they
            // reach the sliders.
            if (importedPhoneParam.frontHorizontal.IsNaN())
            {
                importedPhoneParam.frontHorizontal = new Vector2(0, 0);
            }
            if (importedPhoneParam.frontVertical.IsNaN())
            {
                importedPhoneParam.frontVertical = new Vector2(0, 0);
            }

            // Unlike Awake, this reads frontHorizontalSlider without a null check. Its values are
            // only pushed while the slider object is active.
            if (frontHorizontalSlider.gameObject.activeSelf)
            {
                frontHorizontalSlider.SetX(importedPhoneParam.frontHorizontal.x);
                frontHorizontalSlider.SetY(importedPhoneParam.frontHorizontal.y);
            }

            backHorizontalSlider.SetX(importedPhoneParam.backHorizontal.x);
            backHorizontalSlider.SetY(importedPhoneParam.backHorizontal.y);

            backVerticalSlider.SetX(importedPhoneParam.backVertical.x);
            backVerticalSlider.SetY(importedPhoneParam.backVertical.y);

            frontVerticalSlider.SetX(importedPhoneParam.frontVertical.x);
            frontVerticalSlider.SetY(importedPhoneParam.frontVertical.y);

            if (deformer.isScreen)
            {
                screenOffsetSlider.slider.value = importedPhoneParam.screenOffset;
            }
            else
            {
                frontRoundnessSlider.slider.value = importedPhoneParam.frontRoundness;
            }

            sideRoundnessSlider.slider.value = importedPhoneParam.sideRoundness;
            widthSlider.slider.value = importedPhoneParam.width;
            heightSlider.slider.value = importedPhoneParam.height;
        }
    }
    private void Update()
    {
        if (frontHorizontalSlider)
        {
            // For example, frontThickness 0.3 and minSideWidth 0.2 give a limit of 0.3 - 0.1 =
            // 0.2.
            frontHorizontalSlider.maxMultiValue = front.frontThickness - front.minSideWidth / 2f;
        }

        if (backHorizontalSlider)
        {
            // The back limit is what remains of twice maxZ after the front thickness and half the
            // minimum side width. For example, maxZ 0.5 with the numbers above gives 1 - 0.3 - 0.1
            // = 0.6.
            backHorizontalSlider.maxMultiValue = PhoneDeformer.maxZ * 2f - front.frontThickness - front.minSideWidth / 2f;
        }
    }
}
