/*
 * Shows, hides and swaps phone parts according to the attributes chosen in PhoneDataCreator, and
 * scales the model's depth by the chosen thickness. Start subscribes to attribute changes and then
 * replays every current attribute through OnAttrValueChanged. Each call checks the attribute type
 * and matches its value by string prefix. It then toggles related objects, the home button
 * switcher and flags in PhoneParamController's phoneParam. A screen attribute picks an entry of
 * ScreenAppearanceAttrs that sets the curve panels and borders, and it zeroes the front curve
 * sliders when a curve is off.
 */
using System;
using Beans;
using ScriptableObjects;
using UnityEngine;
using UnityEngine.Serialization;
using UISwitcher;

public class PhoneShapeItems : MonoBehaviour
{
    public Transform phone;
    public UISwitcher.UISwitcher homeButtonToggle;

    [FormerlySerializedAs("keyboardRelated")]
    public GameObject[] wholeKeyboardRelated;

    public GameObject[] keyboard9Related;

    public ScreenAppearanceAttrs screenAppearanceAttrs;

    public GameObject horizontalCurve;
    public GameObject verticalCurve;

    public GameObject faceId;
    public GameObject island;

    public GameObject fingerLock;
    public GameObject fingerLockUI;

    public GameObject earphoneJack;

    /// <summary>
    /// The thickness at which the phone's depth scale equals its other axes (0.5).
    /// </summary>
    public float defaultThickness = 7f;

    public PhoneDeformer screenDeformer;
    public PhoneDeformer frontDeformer;

    public Mesh typeCMesh;
    public Mesh microUsbMesh;
    public PhoneDeformer side;
    public UI.Slider2D physicalBtnSlider;


    private void Start()
    {
        // Unlike PhoneScreenController, this assumes PhoneDataCreator.singleton already exists
        // when Start runs.
        PhoneDataCreator.singleton.onAttrValueChanged += OnAttrValueChanged;
        foreach (var attr in PhoneDataCreator.singleton.phoneData.allAttrs)
        {
            OnAttrValueChanged(attr);
        }
    }

    private void OnDestroy()
    {
        PhoneDataCreator.singleton.onAttrValueChanged -= OnAttrValueChanged;
    }


    private void OnAttrValueChanged(AttrItem attrItem)
    {
        if (attrItem.type == AttrType.TouchScreen)
        {
            RefreshScreen(attrItem);
        }

        if (attrItem.type == AttrType.EarphoneJack)
        {
            earphoneJack.SetActive(attrItem.val.StartsWith(".su"));
        }

        if (attrItem.type == AttrType.FingerLock)
        {
            faceId.SetActive(attrItem.val.StartsWith(".3dU"));
            island.SetActive(attrItem.val.StartsWith(".3dS"));
            // The notch flag follows the faceId object's visibility just set above.
            PhoneParamController.singleton.phoneParam.haveNotch = faceId.activeSelf;

            // A value with this prefix forces the home button on, hides its switcher and turns the
            // finger lock off.
            if (attrItem.val.StartsWith(".button"))
            {
                homeButtonToggle.isOn = true;
                homeButtonToggle.gameObject.SetActive(false);
                fingerLock.SetActive(false);
                fingerLockUI.SetActive(false);
                PhoneParamController.singleton.phoneParam.haveFingerLock = false;
            }
            else
            {
                homeButtonToggle.gameObject.SetActive(true);

                fingerLock.SetActive(attrItem.val.StartsWith(".back"));
                fingerLockUI.SetActive(fingerLock.activeSelf);
                PhoneParamController.singleton.phoneParam.haveFingerLock = fingerLock.activeSelf;
            }
        }

        //chargingPort
        if (attrItem.type == AttrType.ChargingPort)
        {
            // A value starting with "micro" picks the micro USB mesh; any other value picks the
            // Type-C mesh.
            side.SwapMesh(attrItem.val.StartsWith("micro") ? microUsbMesh : typeCMesh);
        }

        if (attrItem.type == AttrType.Keyboard)
        {
            var whole = attrItem.val.StartsWith(".who");
            var keyboard9 = attrItem.val.StartsWith(".key9");
            foreach (var go in wholeKeyboardRelated)
            {
                go.SetActive(whole);
            }

            foreach (var go in keyboard9Related)
            {
                go.SetActive(keyboard9);
            }

            // When either keyboard layout is shown, the physical button slider's lowest y becomes
            // 0.28; otherwise it is 0.
            physicalBtnSlider.yRange.x = (whole || keyboard9) ? 0.28f : 0;
        }

        // Runs for every attribute, whatever its type. For example, thickness 10.5 with the
        // default 7 gives a z scale of 0.75.
        phone.localScale = new Vector3(0.5f, 0.5f, 0.5f * PhoneDataCreator.singleton.phoneData.thickness / defaultThickness);
    }

    private void RefreshScreen(AttrItem attrItem)
    {
        // customData is cast to an index into the appearance list, as in PhoneScreenController.
        var attr = screenAppearanceAttrs.screenAppearanceAttrs[(int)attrItem.customData];
        horizontalCurve.SetActive(attr.isXCurved);
        verticalCurve.SetActive(attr.isYCurved);

        // A flat axis resets the matching front curve slider to zero.
        if (!attr.isXCurved)
        {
            PhoneParamController.singleton.frontHorizontalSlider.SetX(0);
            PhoneParamController.singleton.frontHorizontalSlider.SetY(0);
        }
        if (!attr.isYCurved)
        {
            PhoneParamController.singleton.frontVerticalSlider.SetX(0);
            PhoneParamController.singleton.frontVerticalSlider.SetY(0);
        }

        screenDeformer.xBorder = attr.borderX;
        screenDeformer.yBorder = attr.borderY;

        PhoneParamController.singleton.phoneParam.borderX = attr.borderX;
        PhoneParamController.singleton.phoneParam.borderY = attr.borderY;

        // The screen's roundness is corrected again after the border change, and then both the
        // screen and the front deformer are rebuilt.
        screenDeformer.CorrectFrontRoundness(frontDeformer.frontRoundness);
        screenDeformer.Refresh();
        frontDeformer.Refresh();
    }
}
