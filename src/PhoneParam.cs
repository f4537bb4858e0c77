/*
 * Holds everything that describes a phone's appearance: edge roundness, size, colours, cameras,
 * attachments, logo and screen layout. The copy constructor duplicates another instance so that
 * the copy can be edited without changing the source's arrays.
 */
using System;
using System.Linq;
using Beans;
using Cinemachine.Utility;
using ToolBox.Serialization.OdinSerializer;
using UnityEngine;

[Serializable]
public class PhoneParam
{
    public float containerThickness = 0.1f;

    public PhoneParam(PhoneParam source)
    {
        // NaN front vectors are zeroed on the source itself before copying.
        if (source.frontHorizontal.IsNaN()) source.frontHorizontal = Vector2.zero;
        if (source.frontVertical.IsNaN()) source.frontVertical = Vector2.zero;
        frontHorizontal = source.frontHorizontal;
        frontVertical = source.frontVertical;
        backHorizontal = source.backHorizontal;
        backVertical = source.backVertical;
        sideRoundness = source.sideRoundness;
        frontRoundness = source.frontRoundness;
        width = source.width;
        height = source.height;
        // ToArray creates new arrays, so resizing the copy or replacing its entries leaves the
        // source arrays intact.
        phoneColorParams = source.phoneColorParams.ToArray();
        cameras = source.cameras.ToArray();
        cameraPositions = source.cameraPositions.ToArray();
        phoneAttachmentParams = source.phoneAttachmentParams.ToArray();
        have35mmPlug = source.have35mmPlug;
        frontCameraCnt = source.frontCameraCnt;
        haveNotch = source.haveNotch;
        haveFingerLock = source.haveFingerLock;
        havePopCam = source.havePopCam;
        logoSize = source.logoSize;
        logoPos = source.logoPos;
        containerThickness = source.containerThickness;
        borderX = source.borderX;
        borderY = source.borderY;
        haveNavBtn = source.haveNavBtn;
        screenOffset = source.screenOffset;
    }

    /// <summary>
    /// Each vector stores the roundness in x and the deformer's radius factor in y, for face and
    /// back edges.
    /// </summary>
    public Vector2 frontHorizontal;
    public Vector2 frontVertical;
    public Vector2 backHorizontal;
    public Vector2 backVertical;
    public float sideRoundness;
    public float frontRoundness;
    public float width;
    public float height;
    public PhoneColorParam[] phoneColorParams;
    public CameraAttr[] cameras;
    /// <summary>
    /// Parallel to cameras; the first frontCameraCnt entries of both belong to the front.
    /// </summary>
    public Vector3[] cameraPositions;
    public PhoneAttachmentParam[] phoneAttachmentParams;
    public bool have35mmPlug;
    public bool haveNavBtn;
    public bool haveFingerLock;
    public bool haveNotch;
    public bool havePopCam;
    /// <summary>
    /// Screen border sizes, applied as xBorder and yBorder on screen deformers.
    /// </summary>
    public float borderX;
    public float borderY;
    public int frontCameraCnt;
    public float logoSize;
    public Vector3 logoPos;
    /// <summary>
    /// Ratio from -1 to 1 that SetYOffset maps to a vertical screen offset.
    /// </summary>
    public float screenOffset;
}
