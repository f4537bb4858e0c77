/*
 * Places four corner markers on a phone face so they follow the face's width and height. Awake
 * records the starting local positions of the top-left and bottom-right markers once, and Refresh
 * scales those saved positions by the face size. The other two corners are built by mixing the two
 * saved points. Outside preview, Refresh is subscribed to the width and height change events in
 * Awake and unsubscribed in OnDestroy.
 */
using System;
using UnityEngine;

public class PhoneCornerLocator : MonoBehaviour
{
    public bool isPreview;
    public Transform topLeft;
    public Transform bottomRight;
    public Transform topRight;
    public Transform bottomLeft;
    public PhoneDeformer face;

    /// <summary>
    /// Saved starting positions are the base for every Refresh, so repeated refreshes don't
    /// compound the scaling.
    /// </summary>
    private Vector3 oTopLeft;
    private Vector3 oBottomRight;

    [NonSerialized]
    private bool _init;

    private void Awake()
    {
        if (_init)
        {
            return;
        }
        _init = true;
        oTopLeft = topLeft.localPosition;
        oBottomRight = bottomRight.localPosition;
        if (!isPreview)
        {
            PhoneParamController.singleton.onWidthChanged += Refresh;
            PhoneParamController.singleton.onHeightChanged += Refresh;
        }
        Refresh();
    }

    private void OnDestroy()
    {
        if (!isPreview)
        {
            PhoneParamController.singleton.onWidthChanged -= Refresh;
            PhoneParamController.singleton.onHeightChanged -= Refresh;
        }
    }

    public void Refresh()
    {
        // Refresh can arrive before Awake has run, so it initializes first to avoid scaling unset
        // originals.
        if (!_init)
        {
            Awake();
        }
        Vector3 topLeftPos = new Vector3(oTopLeft.x * face.width, oTopLeft.y * face.height, oTopLeft.z);
        Vector3 bottomRightPos = new Vector3(oBottomRight.x * face.width, oBottomRight.y * face.height, oBottomRight.z);
        // Top-right takes x from bottom-right and y from top-left. For example, saved points
        // (-0.5, 1) and (0.5, -1) with width 2 and height 3 give (1, 3).
        Vector3 topRightPos = new Vector3(oBottomRight.x * face.width, oTopLeft.y * face.height, oBottomRight.z);
        Vector3 bottomLeftPos = new Vector3(oTopLeft.x * face.width, oBottomRight.y * face.height, oBottomRight.z);
        topLeft.localPosition = topLeftPos;
        bottomRight.localPosition = bottomRightPos;
        topRight.localPosition = topRightPos;
        bottomLeft.localPosition = bottomLeftPos;
    }
}
