/*
 * Lets a UI window be dragged: drag start records the pointer and window positions, and each drag
 * event moves the window by the pointer's canvas-space offset from that start.
 */
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class MovableWindow : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    private Vector3 _startMousePos;
    private Vector3 _startWindowPos;

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 difference = CanvasManager.singleton.ScreenPosToCanvasPos(Input.mousePosition) - _startMousePos;
        transform.position = _startWindowPos + difference;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startMousePos = CanvasManager.singleton.ScreenPosToCanvasPos(Input.mousePosition);
        _startWindowPos = transform.position;
    }
}
