/*
 * Builds a phone's look from a PhoneData. Init stores the data, and Refresh picks the side mesh by
 * charging port, shapes the deformers, locates the corners, then sets colours, cameras and
 * attachments. Camera placement reads corners that are computed after shaping, so that order
 * matters. Update spins the model about its up axis.
 */
using System.Collections.Generic;
using System.Linq;
using Beans;
using Cinemachine.Utility;
using TMPro;
using UnityEngine;

public class PhoneMeshGenerator : MonoBehaviour
{
    public PhoneAddonTransformer[] phoneAddonTransformers;
    public Transform container;
    public Transform logo;
    public GameObject popCam;
    public GameObject fingerLock;
    public GameObject notch;
    public GameObject island;

    public RoundnessShaper[] roundnessShapers;
    public PhoneData phoneData;
    public PhoneDeformer[] phoneDeformers;
    public MaterialChanger[] materialChangers;
    public CameraGenerator frontCameraGenerator;
    public CameraGenerator backCameraGenerator;
    public PhoneCornerLocator phoneCornerLocator;
    public GameObject earphoneJack;
    private float _defaultZ;
    public TMP_Text timeText;
    public GameObject navBtn;
    public GameObject keyboard;
    public GameObject keyboard9;

    public Mesh microUsbMesh;
    public Mesh typeCMesh;
    public PhoneDeformer side;

    /// <summary>
    /// Thickness value that maps to the starting z scale in SetupShape.
    /// </summary>
    public float defaultThickness = 7;
    public float rotateSpeed = 90;

    public PhoneParam phoneParam => phoneData.phoneAppearanceParam;
    
    void Reset()
    {
        phoneDeformers = GetComponentsInChildren<PhoneDeformer>();
        materialChangers = GetComponentsInChildren<MaterialChanger>();
    }

    private void Awake()
    {
        // Records the starting z scale so that thickness always scales from the original value,
        // not from an earlier result.
        _defaultZ = transform.localScale.z;
    }

    public void Init(PhoneData kPhoneData)
    {
        phoneData = kPhoneData;
        Refresh();
    }

    private void Refresh()
    {
        // A missing port attribute gives a null value and selects the Type-C mesh; only values
        // starting with "micro" use the micro USB mesh.
        string port = phoneData.attrDic.GetValueOrDefault(AttrType.ChargingPort, AttrItem.empty).val;
        // The side mesh is swapped first so that the shaping pass deforms the new geometry.
        side.SwapMesh(port != null && port.StartsWith("micro")  ? microUsbMesh : typeCMesh);
        SetupShape();
        phoneCornerLocator.Refresh();
        SetupColor();
        SetupCameras();
        SetupAttachments();
        // Scales the clock text by the smaller of width and height, capped at 1. Example: width
        // 0.8 and height 1.2 give 24.
        timeText.fontSize = 30 * Mathf.Min(phoneData.phoneAppearanceParam.width, phoneData.phoneAppearanceParam.height, 1f);
    }

    private void SetupAttachments()
    {
        popCam.SetActive(phoneParam.havePopCam);
        notch.SetActive(phoneParam.haveNotch);
        island.SetActive(phoneData.attrDic.GetValueOrDefault(AttrType.FingerLock, AttrItem.empty).val.StartsWith(".3dS"));
        fingerLock.SetActive(phoneParam.haveFingerLock);

        // Shapers are paired with attachment params by index, and the loop stops at the shorter
        // array.
        for (var i = 0; i < roundnessShapers.Length; i++)
        {
            if (phoneParam.phoneAttachmentParams.Length <= i) break;
            PhoneAttachmentParam param = phoneParam.phoneAttachmentParams[i];
            roundnessShapers[i].gameObject.SetActive(param.isActive);
            if (roundnessShapers[i].gameObject.activeSelf)
            {
                roundnessShapers[i].frontRoundness = param.roundness;
                roundnessShapers[i].transform.parent.localPosition = param.localPos;
                roundnessShapers[i].width = param.size.x;
                roundnessShapers[i].height = param.size.y;
                roundnessShapers[i].smoothness = param.smoothness;
                roundnessShapers[i].Refresh();
            }
        }

        logo.localPosition = phoneParam.logoPos;
        logo.localScale = Vector3.one * phoneParam.logoSize;
        Vector3 contLocalScale = container.localScale;
        // Only the container's depth scale changes; x and y keep their values.
        contLocalScale.z = phoneParam.containerThickness;
        container.localScale = contLocalScale;
    }

    private void SetupShape()
    {
        foreach (PhoneAddonTransformer phoneAddonTransformer in phoneAddonTransformers)
        {
            phoneAddonTransformer.Refresh();
        }
        foreach (PhoneDeformer phoneDeformer in phoneDeformers)
        {
            // NaN front vectors are replaced by zero in the shared phoneParam itself, so later
            // reads also see zero.
            if (phoneParam.frontHorizontal.IsNaN()) phoneParam.frontHorizontal = Vector2.zero;
            if (phoneParam.frontVertical.IsNaN()) phoneParam.frontVertical = Vector2.zero;
            // Each vector holds the roundness in x and the radius factor in y.
            phoneDeformer.horizontalRoundnessFace = phoneParam.frontHorizontal.x;
            phoneDeformer.radHorizontalFace = phoneParam.frontHorizontal.y;
            phoneDeformer.horizontalRoundnessBack = phoneParam.backHorizontal.x;
            phoneDeformer.radHorizontalBack = phoneParam.backHorizontal.y;
            phoneDeformer.verticalRoundnessFace = phoneParam.frontVertical.x;
            phoneDeformer.radVerticalFace = phoneParam.frontVertical.y;
            phoneDeformer.verticalRoundnessBack = phoneParam.backVertical.x;
            phoneDeformer.radVerticalBack = phoneParam.backVertical.y;
            // Borders are set before SetYOffset and CorrectFrontRoundness because both read them.
            if (phoneDeformer.isScreen)
            {
                phoneDeformer.xBorder = phoneParam.borderX;
                phoneDeformer.yBorder = phoneParam.borderY;
            }
            if (phoneDeformer.isScreen)
            {
                phoneDeformer.SetYOffset(phoneParam.screenOffset);
                phoneDeformer.CorrectFrontRoundness(phoneParam.frontRoundness);
            }
            else
            {
                phoneDeformer.frontRoundness = phoneParam.frontRoundness;
            }

            phoneDeformer.sideRoundness = phoneParam.sideRoundness;
            phoneDeformer.width = phoneParam.width;
            phoneDeformer.height = phoneParam.height;
            // Refresh runs after every field is set, so the mesh is rebuilt once with the full set
            // of values.
            phoneDeformer.Refresh();
        }

        earphoneJack.SetActive(phoneData.phoneAppearanceParam.have35mmPlug);
        var localScale = transform.localScale;
        // If the captured z is zero, the current scale is used instead.
        if (_defaultZ == 0) _defaultZ = localScale.z;
        // Depth is proportional to thickness. Example: thickness 8.75 with defaultThickness 7
        // gives 1.25 times the original z.
        localScale.z = _defaultZ * phoneData.thickness / defaultThickness;
        transform.localScale = localScale;
        navBtn.SetActive(phoneData.phoneAppearanceParam.haveNavBtn);
        // Both keyboard variants are chosen by a prefix of the same attribute value.
        keyboard.SetActive(phoneData.attrDic.GetValueOrDefault(AttrType.Keyboard, AttrItem.empty).val.StartsWith(".who"));
        keyboard9.SetActive(phoneData.attrDic.GetValueOrDefault(AttrType.Keyboard, AttrItem.empty).val.StartsWith(".key9"));
    }

    private void SetupColor()
    {
        // Material changers are paired with colour params by index, and the loop stops at the
        // shorter array.
        for (var i = 0; i < materialChangers.Length; i++)
        {
            if (phoneParam.phoneColorParams.Length <= i) break;
            PhoneColorParam param = phoneParam.phoneColorParams[i];
            if (materialChangers[i].changeTexture)
            {
                materialChangers[i].ChangeTexture(param.textureId);
            }
            materialChangers[i].ChangeColor(param.color);
            materialChangers[i].ChangeMetallic(param.metallic);
            materialChangers[i].ChangeSmoothness(param.smoothness);
            materialChangers[i].ChangeTilingAndOffset(param.tilingAndOffset);
        }
    }

    private void SetupCameras()
    {
        // With no cameras, the existing camera setup is left as it is.
        if (phoneParam.cameras.Length == 0) return;
        List<CameraAttr> frontCamAttrs = new List<CameraAttr>();
        List<CameraAttr> backCamAttrs = new List<CameraAttr>();
        for (var i = 0; i < phoneParam.cameras.Length; i++)
        {
            // The first frontCameraCnt entries are front cameras and the rest are back cameras.
            if (i < phoneParam.frontCameraCnt)
            {
                frontCamAttrs.Add(phoneParam.cameras[i]);
            }
            else
            {
                backCamAttrs.Add(phoneParam.cameras[i]);
            }
        }
        if (frontCameraGenerator)
        {
            frontCameraGenerator.SetCamDatas(frontCamAttrs);
        }
        if (backCameraGenerator)
        {
            backCameraGenerator.SetCamDatas(backCamAttrs);
        }
        // Applies this object's layer to every child, including any camera objects created above.
        Util.ChangeLayerRecursive(transform, gameObject.layer);
        for (var i = 0; i < phoneParam.cameras.Length; i++)
        {
            // cameraPositions is read in parallel with cameras, so it needs at least as many
            // entries.
            Vector3 pos = phoneParam.cameraPositions[i];
            if (i < phoneParam.frontCameraCnt)
            {
                if (frontCameraGenerator)
                {
                    // Front cameras are placed between the bottom-left and top-right corners; back
                    // cameras use the opposite diagonal.
                    frontCameraGenerator.SetCamPos(i, pos,
                        phoneCornerLocator.bottomLeft, phoneCornerLocator.topRight,
                        phoneDeformers[0]);
                }
            }
            else
            {
                if (backCameraGenerator)
                {
                    // Back indexes are rebased. Example: frontCameraCnt 1 with three cameras puts
                    // index 0 in front slot 0, and indexes 1 and 2 in back slots 0 and 1.
                    backCameraGenerator.SetCamPos(i - phoneParam.frontCameraCnt, pos,
                        phoneCornerLocator.bottomRight, phoneCornerLocator.topLeft,
                        phoneDeformers[0]);
                    backCamAttrs.Add(phoneParam.cameras[i]);
                }
            }
        }
    }

    void Update()
    {
        if (rotateSpeed != 0)
        {
            // Transform.Rotate takes degrees, so rotateSpeed is in degrees per second; 0 stops the
            // spin.
            transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime);
        }
    }
}
