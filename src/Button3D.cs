/*
 * Presses the object flat along its Z axis while the mouse is held on its SelectableObject, then
 * tweens it back to 1 and raises onClicked on release. The handlers are attached in Awake and
 * detached in OnDestroy.
 */
using System;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(SelectableObject))]
public class Button3D : MonoBehaviour
{
    public SelectableObject selectableObject;
    public float pressedScale = 0.1f;

    // 注意：最好订阅这个事件，而不是订阅selectableObject的点击事件。
    public Action onClicked;

    private void Reset()
    {
        selectableObject = GetComponent<SelectableObject>();
    }

    private void Awake()
    {
        selectableObject.onMouseDown += OnLeftMouseDown;
        selectableObject.onMouseUp += OnLeftMouseUp;
    }

    void OnDestroy()
    {
        selectableObject.onMouseDown -= OnLeftMouseDown;
        selectableObject.onMouseUp -= OnLeftMouseUp;
    }

    private void OnLeftMouseDown()
    {
        transform.DOScaleZ(pressedScale, 0.1f);
    }

    private void OnLeftMouseUp()
    {
        transform.DOScaleZ(1, 0.1f);
        // This fires on every mouse-up that SelectableObject reports, with no check that the press
        // began here.
        onClicked?.Invoke();
    }
}
