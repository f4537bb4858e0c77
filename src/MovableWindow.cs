using UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class MovableWindow : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler
{
    private Vector3 _startPos;
    private Vector3 _startPos2;

    public void OnDrag(PointerEventData eventData)
    {
        Vector3 difference = CanvasManager.singleton.ScreenPosToCanvasPos(Input.mousePosition) - _startPos;
        transform.position = _startPos2 + difference;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startPos = CanvasManager.singleton.ScreenPosToCanvasPos(Input.mousePosition);
        _startPos2 = transform.position;
    }
}
